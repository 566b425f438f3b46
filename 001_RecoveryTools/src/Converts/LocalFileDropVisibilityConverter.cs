/*
 * Turns two bound values, a local-file-drop flag and an integer device count, into a visibility, a
 * drop permission or a cursor for the element named by the converter parameter. An unknown
 * parameter returns a neutral value that matches the binding target's type.
 */
using RecoveryTools.Model;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace RecoveryTools.Converts
{
    /// <summary>
    /// Конвертер для управления видимостью текстового поля и выбором файла в зависимости от состояния `IsDevicePresent`
    /// </summary>
    public class LocalFileDropVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Without both inputs the element is collapsed.
            if (values.Length < 2)
            {
                return Visibility.Collapsed;
            }

            // Anything other than a boxed true counts as false, so a null or wrong-typed binding
            // turns the drop-related features off.
            var isLocalFileDrop = (values[0] is bool b && b);
            // A non-int value counts as zero devices. For example, a null binding leaves the text
            // box visible and the grid hidden.
            int isDevicePresent = (values[1] is int i ? i : 0);

            // Each case returns a different type (Visibility, bool or Cursor), so the parameter
            // must match the property it is bound to.
            switch (parameter?.ToString())
            {
                case "TextBox":
                    // Если устройство подключено тест не видим
                    return isDevicePresent == 0 ? Visibility.Visible : Visibility.Hidden;

                case "Grid":
                    // Сетка видна, если устройство подключено
                    return isDevicePresent > 0 ? Visibility.Visible : Visibility.Hidden;

                case "ButtonClear":
                    // Кнопка видна, если устройство подключено
                    return isLocalFileDrop && isDevicePresent > 0 ? Visibility.Visible : Visibility.Hidden;

                case "AllowDrop":
                    // Drop запрещен, если устройство сейчас подключено
                    return isLocalFileDrop && isDevicePresent == 0;

                case "AllowCursor":

                    // The hand cursor appears exactly when AllowDrop is true. For example, flag
                    // true with count 0 gives Hand, and flag true with count 1 gives Arrow.
                    return isLocalFileDrop && isDevicePresent == 0 ? Cursors.Hand : Cursors.Arrow;

                default:
                    return GetDefault(targetType);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Other target types get Binding.DoNothing, which leaves the target property unchanged.
        /// </summary>
        private object GetDefault(Type targetType)
        {
            if (targetType == typeof(Visibility))
            {
                return Visibility.Collapsed;
            }
            else if (targetType == typeof(bool))
            {
                return false;
            }
            else if (targetType == typeof(Cursor))
            {
                return Cursors.Arrow;
            }
            return Binding.DoNothing;
        }

    }
}
