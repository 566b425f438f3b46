/*
 * Applies display sizes raised by ContentDisplayControl.UpdateProperty to the control each event
 * names. The single instance's private constructor subscribes the handler, so nothing is handled
 * until that instance has been created. Each event carries one element with a font size, width and
 * height, and the handler picks which of these to assign by testing the element against a list of
 * control types, mostly WPF UI controls with custom size properties.
 */
using ContentFontSizeChanged;
using Wpf.Ui.Controls;
using Button = Wpf.Ui.Controls.Button;
using CheckBox = Wpf.Ui.Controls.CheckBox;
using ComboBox = Wpf.Ui.Controls.ComboBox;
using DynamicRadioButton = Wpf.Ui.Controls.DynamicRadioButton;
using PasswordBox = Wpf.Ui.Controls.PasswordBox;
using ProgressBar = System.Windows.Controls.ProgressBar;
using SymbolIcon = Wpf.Ui.Controls.SymbolIcon;
using TextBlock = System.Windows.Controls.TextBlock;
using TextBox = Wpf.Ui.Controls.TextBox;

namespace RecoveryTools.Services;

public class ContentSizeChanged
{
    public static ContentSizeChanged Instance => _instance;
    private static readonly ContentSizeChanged _instance = new ContentSizeChanged();


     private ContentSizeChanged()
  {
    ContentDisplayControl.UpdateProperty += UpdateProperty;
}

    /// <summary>
    /// Each control type takes only the values it uses, and other types are ignored.
    /// </summary>
    private void UpdateProperty(object element, double fontSize, double width, double height)
{
    // The checks are separate ifs rather than else-ifs, so an element matching several types
    // receives every matching assignment.
    if (element is TextBlock textBlock)
    {
        textBlock.FontSize = fontSize;
    }

    if (element is System.Windows.Controls.Image image)
    {
        image.Width = width;
        image.Height = height;
    }

    if (element is SymbolIcon symbolIcon)
    {
        symbolIcon.FontSize = fontSize;
    }

    if (element is CheckBox checkBox)
    {
        checkBox.CustomMiddleFontSize = fontSize;
        checkBox.CustomWidthFontSize = width;
        checkBox.CustomHeightFontSize = height;
    }

    if (element is DynamicRadioButton radioButton)
    {
        radioButton.CustomDynamicRadioButtonFontSize = fontSize;
        radioButton.EllipseWidth = width;
        radioButton.EllipseHeight = height;
    }

    if (element is Button button)
    {
        button.Width = width;
        button.Height = height;
    }

    if (element is TextBox textBox)
    {
        textBox.CustomMiddleFontSize = fontSize;
    }

    if (element is ComboBox comboBox)
    {
        comboBox.CustomComboBoxFontSize = fontSize;
    }

    if (element is PasswordBox passwordBox)
    {
        passwordBox.CustomMiddleFontSize = fontSize;
    }

    if (element is ProgressBar progressBar)
    {
        // The bar's height is taken from fontSize, not from height.
        progressBar.Height = fontSize;
    }

    // Navigation fonts are scaled from fontSize: with fontSize = 10, icon and default get 12,
    // middle and min 10, max 14, and the breadcrumb 16.
    if (element is NavigationView navigationView)
    {
        navigationView.CustomFontSizeIcon = fontSize*1.2;
        navigationView.CustomFontSizeDefault = fontSize*1.2;
        navigationView.CustomFontSizeMiddle = fontSize;
        navigationView.CustomFontSizeMin = fontSize;
        navigationView.CustomFontSizeMax = fontSize*1.4;
        (((navigationView.Header as System.Windows.Controls.ContentControl)?.Content as BreadcrumbBar)!).CustomFontSize = fontSize*1.6;
    }

    // Font size is derived from the width here, not from fontSize: a width of 50 gives 40.
    if (element is Wpf.Ui.Controls.ToggleSwitch toggleSwitch)
    {
        toggleSwitch.CustomFontSize = width/1.25;
        toggleSwitch.CustomWidth = width;
        toggleSwitch.CustomHeight = height;
        // CustomInclude receives the font size, since the toggle's own font comes from width.
        toggleSwitch.CustomInclude = fontSize;
    }
}
}
