// Stand-in for the WPF control library's text and input controls: the WPF ones with the Custom* size
// properties the program sets.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Wpf.Ui.Controls;

/// <summary>
/// The library's TextBlock adds typography and appearance properties; this one adds nothing to the
/// WPF TextBlock.
/// </summary>
public class TextBlock : System.Windows.Controls.TextBlock
{
}

/// <summary>
/// Its template has a reset button that raises Action.
/// </summary>
public class TextBox : System.Windows.Controls.TextBox
{
    public static readonly DependencyProperty CustomMiddleFontSizeProperty = CustomProperty.Font(nameof(CustomMiddleFontSize), typeof(TextBox));

    static TextBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBox), new FrameworkPropertyMetadata(typeof(TextBox)));
    }

    public event Action? Action;

    public double CustomMiddleFontSize
    {
        get => (double)GetValue(CustomMiddleFontSizeProperty);
        set => SetValue(CustomMiddleFontSizeProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        if (GetTemplateChild("PART_ActionButton") is ButtonBase button)
        {
            button.Click += (_, _) => Action?.Invoke();
        }
    }
}

/// <summary>
/// The library's PasswordBox masks what is typed and offers a Password property. This one is only
/// the TextBox above, so input shows as typed and there is no Password property.
/// </summary>
public class PasswordBox : TextBox
{
}

/// <summary>
/// The library's Button adds icon and appearance properties; this one is the plain WPF Button.
/// </summary>
public class Button : System.Windows.Controls.Button
{
}

public class CheckBox : System.Windows.Controls.CheckBox
{
    public static readonly DependencyProperty CustomMiddleFontSizeProperty = CustomProperty.Font(nameof(CustomMiddleFontSize), typeof(CheckBox));
    public static readonly DependencyProperty CustomWidthFontSizeProperty = CustomProperty.Plain(nameof(CustomWidthFontSize), typeof(CheckBox));
    public static readonly DependencyProperty CustomHeightFontSizeProperty = CustomProperty.Plain(nameof(CustomHeightFontSize), typeof(CheckBox));

    public double CustomMiddleFontSize
    {
        get => (double)GetValue(CustomMiddleFontSizeProperty);
        set => SetValue(CustomMiddleFontSizeProperty, value);
    }

    public double CustomWidthFontSize
    {
        get => (double)GetValue(CustomWidthFontSizeProperty);
        set => SetValue(CustomWidthFontSizeProperty, value);
    }

    public double CustomHeightFontSize
    {
        get => (double)GetValue(CustomHeightFontSizeProperty);
        set => SetValue(CustomHeightFontSizeProperty, value);
    }
}

public class ComboBox : System.Windows.Controls.ComboBox
{
    public static readonly DependencyProperty CustomComboBoxFontSizeProperty = CustomProperty.Font(nameof(CustomComboBoxFontSize), typeof(ComboBox));

    public double CustomComboBoxFontSize
    {
        get => (double)GetValue(CustomComboBoxFontSizeProperty);
        set => SetValue(CustomComboBoxFontSizeProperty, value);
    }
}

public class DynamicRadioButton : System.Windows.Controls.RadioButton
{
    public static readonly DependencyProperty CustomDynamicRadioButtonFontSizeProperty = CustomProperty.Font(nameof(CustomDynamicRadioButtonFontSize), typeof(DynamicRadioButton));
    public static readonly DependencyProperty EllipseWidthProperty = CustomProperty.Plain(nameof(EllipseWidth), typeof(DynamicRadioButton));
    public static readonly DependencyProperty EllipseHeightProperty = CustomProperty.Plain(nameof(EllipseHeight), typeof(DynamicRadioButton));

    public double CustomDynamicRadioButtonFontSize
    {
        get => (double)GetValue(CustomDynamicRadioButtonFontSizeProperty);
        set => SetValue(CustomDynamicRadioButtonFontSizeProperty, value);
    }

    public double EllipseWidth
    {
        get => (double)GetValue(EllipseWidthProperty);
        set => SetValue(EllipseWidthProperty, value);
    }

    public double EllipseHeight
    {
        get => (double)GetValue(EllipseHeightProperty);
        set => SetValue(EllipseHeightProperty, value);
    }
}

public class ToggleSwitch : ToggleButton
{
    public static readonly DependencyProperty CustomFontSizeProperty = CustomProperty.Font(nameof(CustomFontSize), typeof(ToggleSwitch));
    public static readonly DependencyProperty CustomWidthProperty = CustomProperty.Plain(nameof(CustomWidth), typeof(ToggleSwitch));
    public static readonly DependencyProperty CustomHeightProperty = CustomProperty.Plain(nameof(CustomHeight), typeof(ToggleSwitch));
    public static readonly DependencyProperty CustomIncludeProperty = CustomProperty.Plain(nameof(CustomInclude), typeof(ToggleSwitch));

    public double CustomFontSize
    {
        get => (double)GetValue(CustomFontSizeProperty);
        set => SetValue(CustomFontSizeProperty, value);
    }

    public double CustomWidth
    {
        get => (double)GetValue(CustomWidthProperty);
        set => SetValue(CustomWidthProperty, value);
    }

    public double CustomHeight
    {
        get => (double)GetValue(CustomHeightProperty);
        set => SetValue(CustomHeightProperty, value);
    }

    public double CustomInclude
    {
        get => (double)GetValue(CustomIncludeProperty);
        set => SetValue(CustomIncludeProperty, value);
    }
}

public class BreadcrumbBar : System.Windows.Controls.ItemsControl
{
    public static readonly DependencyProperty CustomFontSizeProperty = CustomProperty.Font(nameof(CustomFontSize), typeof(BreadcrumbBar));

    public double CustomFontSize
    {
        get => (double)GetValue(CustomFontSizeProperty);
        set => SetValue(CustomFontSizeProperty, value);
    }
}
