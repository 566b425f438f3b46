// Stand-in for the outside ContentFontSizeChanged library's host control: when its size changes it
// raises UpdateProperty for each element inside it, with the element's first font size, width and
// height scaled by how much the control has grown or shrunk since its first size.
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ContentFontSizeChanged;

public class ContentDisplayControl : ContentControl
{
    /// <summary>
    /// Element, font size, width, height.
    /// </summary>
    public static Action<object, double, double, double>? UpdateProperty;

    private readonly ConditionalWeakTable<DependencyObject, double[]> _firstSizes = new();
    private Size _firstSize;

    public ContentDisplayControl()
    {
        SizeChanged += (_, e) => Scale(e.NewSize);
    }

    private void Scale(Size size)
    {
        if (UpdateProperty == null || size.Width <= 0 || size.Height <= 0)
        {
            return;
        }

        if (_firstSize.Width <= 0)
        {
            _firstSize = size;
        }

        Raise(this, Math.Min(size.Width / _firstSize.Width, size.Height / _firstSize.Height));
    }

    private void Raise(DependencyObject parent, double scale)
    {
        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (child is FrameworkElement element)
            {
                var first = _firstSizes.GetValue(child, _ =>
                    [(double)element.GetValue(TextElement.FontSizeProperty), element.Width, element.Height]);
                UpdateProperty?.Invoke(element, first[0] * scale, first[1] * scale, first[2] * scale);
            }

            Raise(child, scale);
        }
    }
}
