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

/// <summary>
/// Singleton that applies scaled sizes broadcast by ContentDisplayControl.UpdateProperty;
/// subscribing in the private constructor means the handler is attached once, when Instance is
/// first touched.
/// </summary>
public class ContentSizeChanged
{
    public static ContentSizeChanged Instance => _instance;
    private static readonly ContentSizeChanged _instance = new ContentSizeChanged();


     private ContentSizeChanged()
  {
    ContentDisplayControl.UpdateProperty += UpdateProperty;
}

    /// <summary>
    /// arg2 is used as the font size, arg3 and arg4 as width and height; each control type takes
    /// only the values it uses, and other types are ignored.
    /// </summary>
    private void UpdateProperty(object arg1, double arg2, double arg3, double arg4)
{
    if (arg1 is TextBlock textBlock)
    {
        textBlock.FontSize = arg2;
    }

    if (arg1 is System.Windows.Controls.Image image)
    {
        image.Width = arg3;
        image.Height = arg4;
    }

    if (arg1 is SymbolIcon symbolIcon)
    {
        symbolIcon.FontSize = arg2;
    }

    if (arg1 is CheckBox checkBox)
    {
        checkBox.CustomMiddleFontSize = arg2;
        checkBox.CustomWidthFontSize = arg3;
        checkBox.CustomHeightFontSize = arg4;
    }

    if (arg1 is DynamicRadioButton radioButton)
    {
        radioButton.CustomDynamicRadioButtonFontSize = arg2;
        radioButton.EllipseWidth = arg3;
        radioButton.EllipseHeight = arg4;
    }

    if (arg1 is Button button)
    {
        button.Width = arg3;
        button.Height = arg4;
    }

    if (arg1 is TextBox textBox)
    {
        textBox.CustomMiddleFontSize = arg2;
    }

    if (arg1 is ComboBox comboBox)
    {
        comboBox.CustomComboBoxFontSize = arg2;
    }

    if (arg1 is PasswordBox passwordBox)
    {
        passwordBox.CustomMiddleFontSize = arg2;
    }

    if (arg1 is ProgressBar progressBar)
    {
        progressBar.Height = arg2;
    }

    // Navigation fonts are scaled from arg2: with arg2 = 10, icon and default get 12, middle and
    // min 10, max 14, and the breadcrumb 16.
    if (arg1 is NavigationView navigationView)
    {
        navigationView.CustomFontSizeIcon = arg2*1.2;
        navigationView.CustomFontSizeDefault = arg2*1.2;
        navigationView.CustomFontSizeMiddle = arg2;
        navigationView.CustomFontSizeMin = arg2;
        navigationView.CustomFontSizeMax = arg2*1.4;
        (((navigationView.Header as System.Windows.Controls.ContentControl)?.Content as BreadcrumbBar)!).CustomFontSize = arg2*1.6;
    }

    // Font size is derived from the width here, not from arg2: a width of 50 gives 40.
    if (arg1 is Wpf.Ui.Controls.ToggleSwitch toggleSwitch)
    {
        toggleSwitch.CustomFontSize = arg3/1.25;
        toggleSwitch.CustomWidth = arg3;
        toggleSwitch.CustomHeight = arg4;
        toggleSwitch.CustomInclude = arg2;
    }
}
}
