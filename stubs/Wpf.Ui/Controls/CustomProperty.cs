// Stand-in helper for the WPF control library's Custom* size properties: plain double dependency
// properties; the font ones also set the control's FontSize when given a usable size.
using System.Windows;
using System.Windows.Controls;

namespace Wpf.Ui.Controls;

internal static class CustomProperty
{
    public static DependencyProperty Plain(string name, Type owner, double value = double.NaN) =>
        DependencyProperty.Register(name, typeof(double), owner, new PropertyMetadata(value));

    public static DependencyProperty Font(string name, Type owner) =>
        DependencyProperty.Register(name, typeof(double), owner, new PropertyMetadata(14d, (d, e) =>
        {
            if (d is Control control && e.NewValue is double size && double.IsFinite(size) && size > 0)
            {
                control.FontSize = size;
            }
        }));
}
