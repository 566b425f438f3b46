/*
 * Shows either the progress indicator or the final result from a status string and a percentage
 * text. The parameter "Final" selects the result element, and any other parameter means the
 * indicator.
 */
using System.Globalization;
using System.Windows;

namespace RecoveryTools.Converts
{
    /// <summary>
    /// Конвертер для управления видимостью индикатора прогресса и итогового результата в зависимости от статуса и процента выполнения
    /// </summary>
    public class ProgressVisibilityConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
            {
                return Visibility.Collapsed;
            }

            // Both values are compared as text, so the percentage must read exactly "0" or "100".
            string status = values[0]?.ToString();
            string countText = values[1]?.ToString();
            var code = parameter?.ToString();
            // условие нулевого прогресса
            if (countText == "0")
            {
                // At zero both the indicator and the Final element are hidden.
                return Visibility.Hidden;
            }

            // Below 100 the indicator shows only while the status is one of the two listed process
            // statuses, and the Final element stays hidden.
            if (countText != "100")
            {
                if ((status == "Процесс прошивки" || status == "Процесс очистки") && code != "Final")
                {
                    return Visibility.Visible;
                }
                
                if(code == "Final")
                {
                    return Visibility.Hidden;
                }
            }

            // At 100 the roles swap. For example, the first listed status with "100" hides the
            // indicator and shows Final.
            if (countText == "100")
            {
                if ((status == "Процесс прошивки" || status == "Процесс очистки") && code != "Final")
                {
                    return Visibility.Hidden;
                }
                
                if(code == "Final")
                {
                    return Visibility.Visible;
                }
            }

            // Reached by a non-Final element whose status is not one of the two listed, at any
            // percentage other than zero.
            return Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
