using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RecoveryTools.Converts;

/// <summary>
/// The MultiBinding of BoxSettingsControl's text box: shows the first value as text and gives typed
/// text back to the first binding only.
/// </summary>
public class ValueTextConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        return values.Length > 0 && values[0] != DependencyProperty.UnsetValue ? values[0]?.ToString() ?? "" : "";
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        var result = new object[targetTypes.Length];
        Array.Fill(result, Binding.DoNothing);
        if (result.Length > 0)
        {
            result[0] = value;
        }

        return result;
    }
}
