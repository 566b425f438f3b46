/*
 * Binding converter that returns true when the bound ApplicationTheme equals the theme named by
 * the converter parameter, and converts back by parsing that name.
 */
using System.Globalization;
using System.Windows.Data;

namespace RecoveryTools.Helpers
{
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is not string enumString)
            {
                throw new ArgumentException("ExceptionEnumToBooleanConverterParameterMustBeAnEnumName");
            }

            // Rejects values that are not defined members of ApplicationTheme before any
            // comparison.
            if (!Enum.IsDefined(typeof(Wpf.Ui.Appearance.ApplicationTheme), value))
            {
                throw new ArgumentException("ExceptionEnumToBooleanConverterValueMustBeAnEnum");
            }

            return Enum.Parse(typeof(Wpf.Ui.Appearance.ApplicationTheme), enumString).Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is not string enumString)
            {
                throw new ArgumentException("ExceptionEnumToBooleanConverterParameterMustBeAnEnumName");
            }

            // The incoming value is ignored: the parsed parameter is returned even when the bound
            // value is false.
            return Enum.Parse(typeof(Wpf.Ui.Appearance.ApplicationTheme), enumString);
        }
    }
}
