using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RecoveryTools.Converts.Size
{
    /// <summary>
    /// Автоматически масштабирует ширину левого меню и рабочей области при масштабировании экрана.
    /// </summary>
    public class GridSizeElement : IValueConverter
    {
        private static class LayoutDefaults
        {
            // Общие/базовые значения
            public const double DefaultWidthFallback = 950;
            public const double DefaultGridWidth = 16;

            // Сетка настроек
            public const double MaxSettingsGridWidth = 425;

            // Навигация
            public const int NavigationDefaultWidth = 14;

            // Корневая навигация
            public const double RootNavMaxWidth = 415;

            // Заголовок корневой навигации
            public const double RootNavHeaderMaxWidth = 425;
        }

        /// <summary>
        /// Конвертирует значение.
        /// </summary>
        /// <param name="value"> Входное значение </param>
        /// <param name="targetType"> Не используется </param>
        /// <param name="parameter"> Тип элемента разметки </param>
        /// <param name="culture"> Не используется </param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws unless value is a boxed double.
            double dWidth = (double)value;

            // A 0 width, before the first layout pass, is replaced by 950 so widths are not zero.
            if (dWidth == 0)
            {
                dWidth = LayoutDefaults.DefaultWidthFallback;
            }

            // Equals dWidth * sqrt(0.875), about 0.935 * dWidth. For 950: 888.6, so "Grid" gets
            // 302.1 and "RootNavigation" gets 293.2.
            double dWidthW = Math.Sqrt((dWidth * dWidth) + (dWidth * dWidth * 0.75)) / Math.Sqrt(2);

            switch (parameter?.ToString())
            {
                case "Grid":
                    {
                    double tempSetWidth = dWidthW * 0.34;
                    // The cap of 425 applies once dWidthW passes 1250, which is a source width of
                    // about 1336.
                    if (tempSetWidth > LayoutDefaults.MaxSettingsGridWidth)
                    {
                        tempSetWidth = LayoutDefaults.MaxSettingsGridWidth;
                    }

                    // Returns a GridLength, not a double, so it can bind to a column width.
                    return dWidth != 0 ? new GridLength(tempSetWidth) : new GridLength(LayoutDefaults.DefaultGridWidth);
                    }

                case "RootNavigation":
                {
                    double tempStepWidth = dWidthW * 0.33;
                    // The cap of 415 applies once dWidthW passes about 1258.
                    if (tempStepWidth > LayoutDefaults.RootNavMaxWidth)
                    {
                        tempStepWidth = LayoutDefaults.RootNavMaxWidth;
                    }

                    return tempStepWidth;
                }

                case "RootNavigationHeader":
                {
                    double headerWidth = dWidthW * 0.34;
                    if (headerWidth > LayoutDefaults.RootNavHeaderMaxWidth)
                    {
                        headerWidth = LayoutDefaults.RootNavHeaderMaxWidth;
                    }

                    return headerWidth;
                }
                default:
                    // An unknown parameter returns the default width, 14.
                    return (double)LayoutDefaults.NavigationDefaultWidth;
            }
        }

        /// <summary>
        /// Обратное преобразование не реализовано.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
