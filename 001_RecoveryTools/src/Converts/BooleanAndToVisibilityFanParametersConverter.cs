using System;
using System.Globalization;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Data;

namespace RecoveryTools.Converts;

public class BooleanAndToVisibilityFanParametersConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Fewer than three values, or one not yet a bool, e.g. while bindings are still loading,
        // show the element by default.
        if (values.Length < 3 || values[0] is not bool || values[1] is not bool || values[2] is not bool)
            return Visibility.Visible;

        // первый bool может быть не нужен — он всегда true
        _ = (bool)values[0];

        // Mode "1" is neither flag, "2" is micros only, "4" is inverter only, and "3" is both; any
        // other parameter hides the element.
        var isMicros = (bool)values[1];
        var isInverter = (bool)values[2];

        var modeFlag = parameter?.ToString();

        return modeFlag switch
        {
            // Обычный вентилятор: не микросхема и не инвертор
            "1" => !isMicros && !isInverter ? Visibility.Visible : Visibility.Collapsed,

            // Вентилятор с микросхемой: микросхема есть, но инвертора нет
            "2" => isMicros && !isInverter ? Visibility.Visible : Visibility.Collapsed,

            // Инвертор без микросхемы: есть инвертор, нет микросхемы
            "4" => !isMicros && isInverter ? Visibility.Visible : Visibility.Collapsed,

            // Инвертор + микросхема: оба true
            "3" => isMicros && isInverter ? Visibility.Visible : Visibility.Collapsed,

            _ => Visibility.Collapsed
        };
    }


    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new ElementNotAvailableException();
    }
}
