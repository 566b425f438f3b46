// Stand-in for the WPF control library's window and title bar: a Window in the applied theme's colours.
using System.Windows;
using System.Windows.Controls;

namespace Wpf.Ui.Controls;

public class FluentWindow : Window
{
    public FluentWindow()
    {
        SetResourceReference(BackgroundProperty, "ApplicationBackgroundBrush");
        SetResourceReference(ForegroundProperty, "TextFillColorPrimaryBrush");
    }
}

/// <summary>
/// The stand-in window keeps the system title bar, so this bar draws nothing.
/// </summary>
public class TitleBar : Control
{
}
