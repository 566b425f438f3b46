/*
 * Multi-binding converter that turns its first two bool inputs into a Visibility. With no
 * parameter it shows the element when both are equal. With the ReverseFirst parameter it shows the
 * element only when the first is false and the second is true. Any non-bool input collapses the
 * element, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RecoveryTools.Converts;

// ReSharper disable once IdentifierTypo
public class BooleanAndToVisibilityConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Проверяем, что все значения — bool
        if (!values.All(v => v is bool))
            return Visibility.Collapsed;

        var mode = parameter?.ToString();

        // Логика: If/Else = ReverseFirst — обе переменные равны
        var isMatch = (bool)values[0] == (bool)values[1];

        // A null parameter and any text other than ReverseFirst both use the equality test. For
        // example, inputs false and true are collapsed by default but shown under ReverseFirst.
        return mode switch
        {
            null => isMatch ? Visibility.Visible : Visibility.Collapsed,
            "ReverseFirst" => !(bool)values[0] && (bool)values[1] ? Visibility.Visible : Visibility.Collapsed,
            _ => isMatch ? Visibility.Visible : Visibility.Collapsed
        };
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
