// Stand-in for the WPF control library's menu icons.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Wpf.Ui.Controls;

public abstract class IconElement : ContentControl
{
}

/// <summary>
/// Shows its Source as an image.
/// </summary>
public class ImageIcon : IconElement
{
    public static readonly DependencyProperty SourceProperty =
        DependencyProperty.Register(nameof(Source), typeof(ImageSource), typeof(ImageIcon),
            new PropertyMetadata(null, (d, e) => ((Image)((ImageIcon)d).Content).Source = (ImageSource?)e.NewValue));

    public ImageIcon()
    {
        Content = new Image();
    }

    public ImageSource? Source
    {
        get => (ImageSource?)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }
}

public class SymbolIcon : IconElement
{
}
