/*
 * Compares two bound version strings, local first and remote second. It returns the visibility of
 * the update element named by the parameter: an error note, a no-update note or the update button.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RecoveryTools.Converts
{
    /// <summary>
    /// Конвертер для управления видимостью элементов обновления в зависимости от совпадения локальной и удалённой версий
    /// </summary>
    public class MD5EqualityVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
            {
                return Visibility.Collapsed;
            }

            var localVersion = values[0]?.ToString();
            var remoteVersion = values[1]?.ToString();

            // A null on either side collapses every element. An empty string still goes on to the
            // cases below.
            if (localVersion == null || remoteVersion == null)
            {
                return Visibility.Collapsed;
            }


            switch (parameter?.ToString())
            {
                case "ErrorUpdate":
                    // Only an empty remote string shows this element. For example, local "a1" with
                    // remote "" gives Visible.
                    return string.IsNullOrEmpty(remoteVersion) ? Visibility.Visible : Visibility.Collapsed;

                case "NoUpdate":
                    // Two empty strings are equal but do not show this element, because the local
                    // value must be non-empty.
                    return !string.IsNullOrEmpty(localVersion) && localVersion == remoteVersion ? Visibility.Visible : Visibility.Collapsed;

                case "ButtonClick":
                    // Any difference shows the button, including an empty remote value, so it can
                    // appear together with the error element.
                    return localVersion != remoteVersion ? Visibility.Visible : Visibility.Collapsed;

                default:
                    return Visibility.Collapsed;
            }
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
