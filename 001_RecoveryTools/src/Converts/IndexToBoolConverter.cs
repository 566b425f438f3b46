using System;
using System.Globalization;
using System.Windows.Data;

namespace RecoveryTools.Converts;

public class IndexToBoolConverter : IValueConverter
{
    /// <summary>
    /// True only for the tab whose ConverterParameter equals the bound index, compared as text.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // пришло через ConverterParameter=Index
        // указываем ЕДИНСТВЕННОЕ значение при котором элемент выделиться
        return value?.ToString() == parameter?.ToString();
    }

    /// <summary>
    /// Unchecking a tab returns DoNothing, so the selected index only changes when another tab is
    /// checked.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // указываем при каком Index должна быть вкладка выделена
        if (parameter is null)
            return Binding.DoNothing;

        // Когда переключатель выбран, напоминаем его на какой индекс переключиться
        if (!(bool)value)
            return Binding.DoNothing;

        return int.Parse(parameter.ToString()!);
    }
}
