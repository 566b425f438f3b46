/*
 * Implements a labelled settings row that combines a numeric text box with an optional dropdown
 * and a suffix or range caption, all configured through dependency properties. PreviewTextInput
 * drops any non-digit keystroke and pasting is cancelled, so only typed digits reach the box. On
 * Loaded the control does several things in order: it caches PART_TextBox, hooks the Action event
 * of a Wpf.Ui text box, subscribes to the shared WindowSizeManager to resize its label, rebuilds
 * the box's multi-binding with the chosen update trigger, and computes DisplayText. _previousText
 * holds the last accepted entry. KeyDown seeds it, LostFocus reverts to it when the text is not an
 * int or is outside MinValueSize to MaxValueSize, and DeleteText resets it to InitialValue.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ContentFontSizeChanged;
using RecoveryTools.Helpers;
using RecoveryTools.Views.Windows;
using Wpf.Ui.Controls;
using TextBox = Wpf.Ui.Controls.TextBox;

namespace RecoveryTools.Views.Components;

public partial class BoxSettingsControl
{
    /// <summary>
    /// Matches any character that is not an ASCII digit, so a minus sign or decimal point is
    /// rejected as well.
    /// </summary>
    private static readonly Regex _invalidRegex = new("[^0-9]");
    /// <summary>
    /// Cached PART_TextBox, looked up on Loaded; it is null before then, so
    /// UpdateTextBoxUpdateSourceTrigger does nothing if the trigger changes earlier.
    /// </summary>
    private System.Windows.Controls.TextBox? _textBox;

    public BoxSettingsControl()
    {
        InitializeComponent();
        Loaded += BoxSettingsControl_Loaded;
        // WindowSizeManager.Instance is a shared object whose event holds a reference to each
        // subscriber, so removing the handler here stops it updating a control that is no longer
        // displayed.
        Unloaded += (_, _) => WindowSizeManager.Instance.PropertyChanged -= WindowSizeManager_PropertyChanged;
    }

    #region Логические свойства

    /// <summary>
    /// Property for text box update setting
    /// </summary>
    public static readonly DependencyProperty TextBoxUpdateSourceTriggerProperty = DependencyProperty.Register(
        nameof(TextBoxUpdateSourceTrigger),
        typeof(UpdateSourceTrigger),
        typeof(BoxSettingsControl),
        new PropertyMetadata(UpdateSourceTrigger.PropertyChanged, OnTextBoxUpdateSourceTriggerChanged));

    /// <summary>
    /// Setting this goes through OnTextBoxUpdateSourceTriggerChanged, which rebuilds the text box
    /// binding. The default PropertyChanged pushes each edit to the source as it is typed.
    /// </summary>
    public UpdateSourceTrigger TextBoxUpdateSourceTrigger
    {
        get => (UpdateSourceTrigger)GetValue(TextBoxUpdateSourceTriggerProperty);
        set => SetValue(TextBoxUpdateSourceTriggerProperty, value);
    }

    /// <summary>
    /// Property for whether is set size or not
    /// </summary>
    public static readonly DependencyProperty IsInputProperty = DependencyProperty.Register(
        nameof(IsInput), typeof(bool), typeof(BoxSettingsControl), new PropertyMetadata(true));

    public bool IsInput
    {
        get => (bool)GetValue(IsInputProperty);
        set => SetValue(IsInputProperty, value);
    }

    /// <summary>
    /// Property for initial value
    /// </summary>
    public static readonly DependencyProperty InitialValueProperty = DependencyProperty.Register(
        nameof(InitialValue), typeof(string), typeof(BoxSettingsControl), new PropertyMetadata(""));

    /// <summary>
    /// Empty by default; DeleteText treats empty as not yet captured and fills it from Value.
    /// </summary>
    public string InitialValue
    {
        get => (string)GetValue(InitialValueProperty);
        set => SetValue(InitialValueProperty, value);
    }

    /// <summary>
    /// Property for flag-checkbox for check-valid to acception/denied mods or half-operations
    /// </summary>
    public static readonly DependencyProperty ValueCheckBoxProperty = DependencyProperty.Register(
        nameof(ValueCheckBox), typeof(bool), typeof(BoxSettingsControl),
        new FrameworkPropertyMetadata(default(bool), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// Two-way by default, so the checkbox state flows back to the bound source.
    /// </summary>
    public bool ValueCheckBox
    {
        get => (bool)GetValue(ValueCheckBoxProperty);
        set => SetValue(ValueCheckBoxProperty, value);
    }

    /// <summary>
    /// Property for text
    /// </summary>
    public static readonly DependencyProperty TextSettingsProperty = DependencyProperty.Register(
        nameof(TextSettings), typeof(string), typeof(BoxSettingsControl), new PropertyMetadata("Поле"));

    public string TextSettings
    {
        get => (string)GetValue(TextSettingsProperty);
        set => SetValue(TextSettingsProperty, value);
    }

    /// <summary>
    /// Property for value into textbox
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
        nameof(Value),
        typeof(string),
        typeof(BoxSettingsControl),
        new FrameworkPropertyMetadata("20", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// Two-way with "20" as the starting text; LostFocus and DeleteText write it to restore an
    /// earlier entry.
    /// </summary>
    public string Value
    {
        get => (string)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    /// <summary>
    /// Property for setting final value
    /// </summary>
    public static readonly DependencyProperty FinalProperty = DependencyProperty.Register(
        nameof(Final), typeof(string), typeof(BoxSettingsControl), new PropertyMetadata("%"));

    /// <summary>
    /// Suffix text, "%" by default; UpdateDisplayText includes it when VisibleFinal is true.
    /// </summary>
    public string Final
    {
        get => (string)GetValue(FinalProperty);
        set => SetValue(FinalProperty, value);
    }

    /// <summary>
    /// Property for whether is set checkbox for final or not
    /// </summary>
    public static readonly DependencyProperty RangeValueProperty = DependencyProperty.Register(
        nameof(RangeValue), typeof(bool), typeof(BoxSettingsControl),
        new PropertyMetadata(default(bool)));

    /// <summary>
    /// Combined with VisibleFinal, this selects one of four DisplayText forms in UpdateDisplayText.
    /// </summary>
    public bool RangeValue
    {
        get => (bool)GetValue(RangeValueProperty);
        set => SetValue(RangeValueProperty, value);
    }

    /// <summary>
    /// Property for final visible
    /// </summary>
    public static readonly DependencyProperty VisibleFinalProperty = DependencyProperty.Register(
        nameof(VisibleFinal), typeof(bool), typeof(BoxSettingsControl), new PropertyMetadata(defaultValue: false));

    public bool VisibleFinal
    {
        get => (bool)GetValue(VisibleFinalProperty);
        set => SetValue(VisibleFinalProperty, value);
    }

    /// <summary>
    /// Property for max value restrict
    /// </summary>
    public static readonly DependencyProperty MaxValueSizeProperty = DependencyProperty.Register(
        nameof(MaxValueSize), typeof(string), typeof(BoxSettingsControl));

    /// <summary>
    /// Registered without a default value. LostFocus parses it as the upper int bound, and
    /// UpdateDisplayText prints it as written.
    /// </summary>
    public string MaxValueSize
    {
        get => (string)GetValue(MaxValueSizeProperty);
        set => SetValue(MaxValueSizeProperty, value);
    }

    /// <summary>
    /// Property for min value restrict
    /// </summary>
    public static readonly DependencyProperty MinValueSizeProperty = DependencyProperty.Register(
        nameof(MinValueSize), typeof(string), typeof(BoxSettingsControl));

    public string MinValueSize
    {
        get => (string)GetValue(MinValueSizeProperty);
        set => SetValue(MinValueSizeProperty, value);
    }

    /// <summary>
    /// Property for display text
    /// </summary>
    public static readonly DependencyProperty DisplayTextProperty = DependencyProperty.Register(
        nameof(DisplayText), typeof(string), typeof(BoxSettingsControl), new PropertyMetadata(""));

    /// <summary>
    /// Written only by UpdateDisplayText, which runs on Loaded. Changing RangeValue, VisibleFinal,
    /// Final or the bounds afterwards does not recompute it.
    /// </summary>
    public string DisplayText
    {
        get => (string)GetValue(DisplayTextProperty);
        set => SetValue(DisplayTextProperty, value);
    }

    /// <summary>
    /// Property for custom font min size
    /// </summary>
    public static readonly DependencyProperty CustomMinFontSizeProperty = DependencyProperty.Register(
        nameof(CustomMinFontSize), typeof(double), typeof(BoxSettingsControl), new PropertyMetadata(14.0));

    /// <summary>
    /// Font sizes come in min/max pairs per part, with these defaults: label 14 to 36, text box 12
    /// to 24, suffix 11 to 24, and combobox 14 to 20. CustomCoefficient defaults to 1.0 and
    /// CustomFontSize to 0.0.
    /// </summary>
    public double CustomMinFontSize
    {
        get => (double)GetValue(CustomMinFontSizeProperty);
        set => SetValue(CustomMinFontSizeProperty, value);
    }

    /// <summary>
    /// Property for custom font max size
    /// </summary>
    public static readonly DependencyProperty CustomMaxFontSizeProperty = DependencyProperty.Register(
        nameof(CustomMaxFontSize), typeof(double), typeof(BoxSettingsControl), new PropertyMetadata(36.0));

    public double CustomMaxFontSize
    {
        get => (double)GetValue(CustomMaxFontSizeProperty);
        set => SetValue(CustomMaxFontSizeProperty, value);
    }

    /// <summary>
    /// Property for custom font min size of TextBox element
    /// </summary>
    public static readonly DependencyProperty CustomMinFontSizeTextBoxProperty = DependencyProperty.Register(
        nameof(CustomMinFontSizeTextBox), typeof(double), typeof(BoxSettingsControl), new PropertyMetadata(12.0));

    public double CustomMinFontSizeTextBox
    {
        get => (double)GetValue(CustomMinFontSizeTextBoxProperty);
        set => SetValue(CustomMinFontSizeTextBoxProperty, value);
    }

    /// <summary>
    /// Property for custom font max size of TextBox element
    /// </summary>
    public static readonly DependencyProperty CustomMaxFontSizeTextBoxProperty = DependencyProperty.Register(
        nameof(CustomMaxFontSizeTextBox), typeof(double), typeof(BoxSettingsControl), new PropertyMetadata(24.0));

    public double CustomMaxFontSizeTextBox
    {
        get => (double)GetValue(CustomMaxFontSizeTextBoxProperty);
        set => SetValue(CustomMaxFontSizeTextBoxProperty, value);
    }

    /// <summary>
    /// Property for custom font min size of final element
    /// </summary>
    public static readonly DependencyProperty CustomMinFontSizeFinalProperty = DependencyProperty.Register(
        nameof(CustomMinFontSizeFinal), typeof(double), typeof(BoxSettingsControl), new PropertyMetadata(11.0));

    public double CustomMinFontSizeFinal
    {
        get => (double)GetValue(CustomMinFontSizeFinalProperty);
        set => SetValue(CustomMinFontSizeFinalProperty, value);
    }

    /// <summary>
    /// Property for custom font max size of final element
    /// </summary>
    public static readonly DependencyProperty CustomMaxFontSizeFinalProperty = DependencyProperty.Register(
        nameof(CustomMaxFontSizeFinal), typeof(double), typeof(BoxSettingsControl), new PropertyMetadata(24.0));

    public double CustomMaxFontSizeFinal
    {
        get => (double)GetValue(CustomMaxFontSizeFinalProperty);
        set => SetValue(CustomMaxFontSizeFinalProperty, value);
    }

    /// <summary>
    /// Property for custom font min size of combobox element
    /// </summary>
    public static readonly DependencyProperty CustomMinFontSizeComboProperty = DependencyProperty.Register(
        nameof(CustomMinFontSizeCombo), typeof(double), typeof(BoxSettingsControl), new PropertyMetadata(14.0));

    public double CustomMinFontSizeCombo
    {
        get => (double)GetValue(CustomMinFontSizeComboProperty);
        set => SetValue(CustomMinFontSizeComboProperty, value);
    }

    /// <summary>
    /// Property for custom font max size of combobox element
    /// </summary>
    public static readonly DependencyProperty CustomMaxFontSizeComboProperty = DependencyProperty.Register(
        nameof(CustomMaxFontSizeCombo), typeof(double), typeof(BoxSettingsControl), new PropertyMetadata(20.0));

    public double CustomMaxFontSizeCombo
    {
        get => (double)GetValue(CustomMaxFontSizeComboProperty);
        set => SetValue(CustomMaxFontSizeComboProperty, value);
    }

    /// <summary>
    /// Property for custom font coefficient
    /// </summary>
    public static readonly DependencyProperty CustomCoefficientProperty = DependencyProperty.Register(
        nameof(CustomCoefficient), typeof(double), typeof(BoxSettingsControl), new PropertyMetadata(1.0));

    public double CustomCoefficient
    {
        get => (double)GetValue(CustomCoefficientProperty);
        set => SetValue(CustomCoefficientProperty, value);
    }

    /// <summary>
    /// Property for custom font size of combobox item element
    /// </summary>
    public static DependencyProperty CustomFontSizeProperty = DependencyProperty.Register(
        nameof(CustomFontSize),
        typeof(double),
        typeof(BoxSettingsControl),
        new PropertyMetadata(0.0));

    public double CustomFontSize
    {
        get => (double)GetValue(CustomFontSizeProperty);
        set => SetValue(CustomFontSizeProperty, value);
    }

    #endregion

    #region Property

    /// <summary>
    /// Property for whether is set combobox or not
    /// </summary>
    public static readonly DependencyProperty IsDropdownProperty = DependencyProperty.Register(
        nameof(IsDropdown), typeof(bool), typeof(BoxSettingsControl), new PropertyMetadata(defaultValue: false));

    public bool IsDropdown
    {
        get => (bool)GetValue(IsDropdownProperty);
        set => SetValue(IsDropdownProperty, value);
    }

    /// <summary>
    /// Property for name of combobox
    /// </summary>
    public static readonly DependencyProperty DropDownValueProperty = DependencyProperty.Register(
        nameof(DropDownValue),
        typeof(object),
        typeof(BoxSettingsControl),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public object DropDownValue
    {
        get => GetValue(DropDownValueProperty);
        set => SetValue(DropDownValueProperty, value);
    }

    /// <summary>
    /// Property for selected value in combobox
    /// </summary>
    public static readonly DependencyProperty SelectedDropDownItemProperty = DependencyProperty.Register(
        nameof(SelectedDropDownItem),
        typeof(object),
        typeof(BoxSettingsControl),
        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// Defaults to the boxed int 0 rather than null, and binds two-way so a dropdown selection
    /// reaches the source.
    /// </summary>
    public object SelectedDropDownItem
    {
        get => GetValue(SelectedDropDownItemProperty);
        set => SetValue(SelectedDropDownItemProperty, value);
    }

    /// <summary>
    /// Property for width first columnt in grid
    /// </summary>
    public static readonly DependencyProperty Column1WidthProperty = DependencyProperty.Register(
        nameof(Column1Width), typeof(GridLength), typeof(BoxSettingsControl),
        new PropertyMetadata(new GridLength(300)));

    /// <summary>
    /// Fixed pixel widths by default: 300, 150 and 75 for the three grid columns.
    /// </summary>
    public GridLength Column1Width
    {
        get => (GridLength)GetValue(Column1WidthProperty);
        set => SetValue(Column1WidthProperty, value);
    }

    /// <summary>
    /// Property for width secont columnt in grid
    /// </summary>
    public static readonly DependencyProperty Column2WidthProperty = DependencyProperty.Register(
        nameof(Column2Width), typeof(GridLength), typeof(BoxSettingsControl),
        new PropertyMetadata(new GridLength(150)));

    public GridLength Column2Width
    {
        get => (GridLength)GetValue(Column2WidthProperty);
        set => SetValue(Column2WidthProperty, value);
    }

    /// <summary>
    /// Property for width third columnt in grid
    /// </summary>
    public static readonly DependencyProperty Column3WidthProperty = DependencyProperty.Register(
        nameof(Column3Width), typeof(GridLength), typeof(BoxSettingsControl),
        new PropertyMetadata(new GridLength(75)));

    public GridLength Column3Width
    {
        get => (GridLength)GetValue(Column3WidthProperty);
        set => SetValue(Column3WidthProperty, value);
    }

    /// <summary>
    /// Private method handled change signal
    /// </summary>
    private static void OnTextBoxUpdateSourceTriggerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The change callback is static, so it casts the owner back to the control and forwards to
        // the instance method; the null-conditional skips any other owner.
        var userControl = d as BoxSettingsControl;
        userControl?.UpdateTextBoxUpdateSourceTrigger();
    }

    /// <summary>
    /// Private method for update setting into text box
    /// </summary>
    private void UpdateTextBoxUpdateSourceTrigger()
    {
        // Loaded calls this method again after FindTextBox, so a trigger set in XAML before the
        // box exists is still applied.
        if (_textBox != null)
        {
            // Получаем MultiBindingExpression из TextBox
            var multiBindingExpression =
                BindingOperations.GetMultiBindingExpression(_textBox, System.Windows.Controls.TextBox.TextProperty);

            // Only a MultiBinding on Text is rebuilt; a plain Binding or no binding leaves the box
            // as it is.
            if (multiBindingExpression != null)
            {
                // Создаем новый MultiBinding с текущим UpdateSourceTrigger и добавляем существующие привязки
                var newMultiBinding = new MultiBinding
                {
                    Converter = multiBindingExpression.ParentMultiBinding.Converter,
                    Mode = multiBindingExpression.ParentMultiBinding.Mode,
                    UpdateSourceTrigger = TextBoxUpdateSourceTrigger
                };

                // A binding in use cannot be modified, so a new MultiBinding is built that copies
                // the converter and mode, takes the new trigger, and reuses the same child Binding
                // objects with their paths and sources.
                foreach (var binding in multiBindingExpression.ParentMultiBinding.Bindings)
                {
                    newMultiBinding.Bindings.Add(binding);
                }

                // SetBinding replaces the old expression on Text, and the children are evaluated
                // again against their sources.
                BindingOperations.SetBinding(_textBox, System.Windows.Controls.TextBox.TextProperty, newMultiBinding);
            }
        }
    }

    #endregion

    #region Link

    /// <summary>
    /// Set on Loaded from the hosting window; it is null when the host is not a MainWindow or the
    /// control is not in a window.
    /// </summary>
    public MainWindow? MainWindow;

    #endregion

    #region Event

    /// <summary>
    /// Private method for OnLostFocus event handled
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void PART_TextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        if (sender is not System.Windows.Controls.TextBox textBox)
            return;

        // Validation on focus loss: if the text is not an int or lies outside the bounds, both the
        // box and Value revert to _previousText. With bounds "0" and "100", 150 reverts and 42 is
        // kept. An empty box, or a digit string too large for int, fails TryParse and reverts the
        // same way.
        if (int.TryParse(textBox.Text, out int result))
        {
            // Проверяем диапазон
            if (result < int.Parse(MinValueSize))
            {
                textBox.Text = _previousText;
                Value = _previousText;
            }
            else if (result > int.Parse(MaxValueSize))
            {
                textBox.Text = _previousText;
                Value = _previousText;
            }
            else
            {
                // The accepted Value becomes the restore point for the next invalid entry.
                _previousText = Value;
            }
        }
        else
        {
            textBox.Text = _previousText;
            Value = _previousText;
        }
    }

    private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
    {
        // Pasted text does not raise PreviewTextInput, so cancelling every paste is what keeps
        // non-digits out of the box.
        e.CancelCommand();
    }

    /// <summary>
    /// Handler for the Wpf.Ui text box's Action event. On the first call with an empty
    /// InitialValue, it captures the current Value as both the initial value and the restore point;
    /// later calls reset Value and _previousText to that captured value. Example: Value is "20", so
    /// the first call stores "20"; the user then enters 35, and the next call sets Value back to
    /// "20". If InitialValue was set in XAML, even the first call resets to it.
    /// </summary>
    private void DeleteText()
    {
        if (InitialValue == string.Empty)
        {
            InitialValue = Value;
            _previousText = Value;
        }
        else
        {
            _previousText = InitialValue;
            Value        = InitialValue;
        }
    }

    private void BoxSettingsControl_Loaded(object sender, RoutedEventArgs e)
    {
        MainWindow = Window.GetWindow(this) as MainWindow;

        // Removed again on Unloaded, so a reloaded control holds one handler.
        WindowSizeManager.Instance.PropertyChanged += WindowSizeManager_PropertyChanged;

        // Must run before the Action hookup and the binding rebuild below, because both read
        // _textBox.
        FindTextBox();

        // Only a Wpf.Ui TextBox has the Action event; a plain TextBox named PART_TextBox gets no
        // DeleteText handler.
        if (_textBox is Wpf.Ui.Controls.TextBox searchBox)
        {
            searchBox.Action += DeleteText;
        }

        UpdateTextBoxUpdateSourceTrigger();
        UpdateDisplayText();
    }

    private void WindowSizeManager_PropertyChanged(object? o, System.ComponentModel.PropertyChangedEventArgs args)
    {
        // Only WindowWidth is handled; other property names are ignored.
        switch (args.PropertyName)
        {
            // The label width is the window width divided by 2.25, so a 900-wide window gives a
            // 400-wide label. SettingTextBlock's Content must be a Wpf.Ui TextBlock for this cast.
            case "WindowWidth":
                ((Wpf.Ui.Controls.TextBlock)SettingTextBlock.Content).Width = WindowSizeManager.Instance.WindowWidth / 2.25;
                break;
        }
    }

    public void FindTextBox()
    {
        // Searches below this control through DependencyObjectHelper.FindChild for a TextBox named
        // PART_TextBox and caches it in _textBox.
        _textBox = DependencyObjectHelper.FindChild<System.Windows.Controls.TextBox>(this, "PART_TextBox");
    }

    /// <summary>
    /// Last accepted text, used to revert rejected entries. It is first set by a key press, a
    /// DeleteText call or an accepted LostFocus.
    /// </summary>
    private string? _previousText; // Предыдущее значение TextBox

    private void PART_TextBox_OnKeyDown(object sender, KeyEventArgs e)
    {
        var box = sender as TextBox;

        // ??= records the text only while _previousText is still null, so later keys do not
        // overwrite it; afterwards only LostFocus and DeleteText move it.
        _previousText ??= box.Text;

        // Сохраняет "зелёное" состояние при нажатии Enter
        if (e.Key == Key.Enter)
        {
            // Clearing the box's logical focus in its scope raises LostFocus, so pressing Enter
            // runs the same range check and revert as leaving the field.
            var scope = FocusManager.GetFocusScope(box);

            FocusManager.SetFocusedElement(scope, null);          // Сбрасываем текущий фокус
            // Queued at Input priority, so the box takes focus back only after the current key
            // event has been handled.
            box.Dispatcher.BeginInvoke(new Action(() =>
            {
                FocusManager.SetFocusedElement(scope, box);       // Восстанавливаем фокус вручную
                box.Focus();
            }), DispatcherPriority.Input);
        }

        // Leaves the key unhandled so it keeps routing to the box and its ancestors.
        e.Handled = false;
    }

    /// <summary>
    /// Picks one of four captions from RangeValue and VisibleFinal. With bounds "0" and "100" and
    /// Final "%": neither flag gives an empty string, only VisibleFinal gives "%", only RangeValue
    /// gives "[0 ... 100]", and both give "[0 ... 100], %".
    /// </summary>
    private void UpdateDisplayText()
    {
        if (!RangeValue && !VisibleFinal)
        {
            DisplayText = string.Empty;
        }
        else if (!RangeValue && VisibleFinal)
        {
            DisplayText = Final;
        }
        else if (RangeValue && !VisibleFinal)
        {
            DisplayText = $"[{MinValueSize} ... {MaxValueSize}]";
        }
        else
        {
            DisplayText = $"[{MinValueSize} ... {MaxValueSize}], {Final}";
        }
    }

    private void PART_TextBox_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // e.Text holds the composed input; one non-digit in it blocks the whole composition.
        // Digits pass at any length, so the bounds are only enforced later in LostFocus.
        if (_invalidRegex.IsMatch(e.Text))
        {
            e.Handled = true; // Игнорируем ввод, если введено не числовое значение
        }
    }

    #endregion
}
