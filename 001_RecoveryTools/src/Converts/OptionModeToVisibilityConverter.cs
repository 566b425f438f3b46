using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RecoveryTools.Model;

namespace RecoveryTools.Converts
{
    /// <summary>
    /// Конвертер для управления видимостью панелей в зависимости от выбранного режима `OptionMode`
    /// </summary>
    public class OptionModeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without an OptionMode, such as null during load, all panels stay visible.
            if (value is not OptionMode mode)
            {
                return Visibility.Visible; // по умолчанию
            }

            // Ресетер времени
            if (mode.Index == 2)
            {
                return Visibility.Collapsed;
            }
            // For Index 1, parameters other than "0", "1" and "5" fall through to the shared
            // switch below.
            if (mode.Index == 1)
            {
                // В панельку декодера
                switch (parameter?.ToString())
                {
                    // Switch Mode OFF
                    case "0": 
                        return Visibility.Visible;

                    // Switch Mode ON
                    case "1":
                    // Option programming file
                    case "5":
                        return Visibility.Collapsed;

                }
            }
            
            
            switch (parameter?.ToString())
            {
                // Option programming file
                case "5":
                    // Hidden only for Index 0 with an error; every other mode shows it.
                    return (mode.Index == 0) && mode.IsError ? Visibility.Collapsed : Visibility.Visible;

                default:
                    return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


    }
}
