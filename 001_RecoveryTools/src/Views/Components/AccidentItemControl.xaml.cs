/*
 * Declares a user control whose state lives entirely in dependency properties that its XAML markup
 * and an outer data context bind to. These are a title, a radio group name, an enable flag, an
 * integer action value, a delay with min and max bounds, and a temperature with min and max bounds
 * plus a flag for showing it. The constructor only loads the markup. IsEnable, ActionValue and
 * Delay bind two-way by default, so changes made inside the control flow back to the bound source
 * without the caller writing Mode=TwoWay.
 */
using System.Windows;
using System.Windows.Controls;

namespace RecoveryTools.Views.Components;

public partial class AccidentItemControl : UserControl
{
    public AccidentItemControl()
    {
        InitializeComponent();
    }

    #region Static

    /// <summary>
    /// The title has a non-empty default, so the control shows text before a binding supplies one.
    /// </summary>
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
        nameof(Title), typeof(string), typeof(AccidentItemControl), new PropertyMetadata("Текст"));

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// Every instance starts with the same group name unless the host sets RadioGroup.
    /// </summary>
    public static readonly DependencyProperty RadioGroupProperty = DependencyProperty.Register(
        nameof(RadioGroup), typeof(string), typeof(AccidentItemControl), new PropertyMetadata("Group"));

    public string RadioGroup
    {
        get => (string)GetValue(RadioGroupProperty);
        set => SetValue(RadioGroupProperty, value);
    }

    /// <summary>
    /// Two-way by default, so toggling this inside the control updates the bound source.
    /// </summary>
    public static readonly DependencyProperty IsEnableProperty = DependencyProperty.Register(
        nameof(IsEnable),
        typeof(bool),
        typeof(AccidentItemControl),
        new FrameworkPropertyMetadata(default(bool), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public bool IsEnable
    {
        get => (bool)GetValue(IsEnableProperty);
        set => SetValue(IsEnableProperty, value);
    }

    /// <summary>
    /// Two-way by default, like IsEnable, so a value picked in the control reaches the bound
    /// source.
    /// </summary>
    public static readonly DependencyProperty ActionValueProperty = DependencyProperty.Register(
        nameof(ActionValue),
        typeof(int),
        typeof(AccidentItemControl),
        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public int ActionValue
    {
        get => (int)GetValue(ActionValueProperty);
        set => SetValue(ActionValueProperty, value);
    }

    /// <summary>
    /// DelayMax and DelayMin default to 0 and bind one-way, since they are plain PropertyMetadata.
    /// </summary>
    public static readonly DependencyProperty DelayMaxProperty = DependencyProperty.Register(
        nameof(DelayMax), typeof(int), typeof(AccidentItemControl), new PropertyMetadata(0));

    public int DelayMax
    {
        get => (int)GetValue(DelayMaxProperty);
        set => SetValue(DelayMaxProperty, value);
    }

    public static readonly DependencyProperty DelayMinProperty = DependencyProperty.Register(
        nameof(DelayMin), typeof(int), typeof(AccidentItemControl), new PropertyMetadata(0));

    public int DelayMin
    {
        get => (int)GetValue(DelayMinProperty);
        set => SetValue(DelayMinProperty, value);
    }

    /// <summary>
    /// Delay is the only delay property that binds two-way by default.
    /// </summary>
    public static readonly DependencyProperty DelayProperty = DependencyProperty.Register(
        nameof(Delay),
        typeof(int),
        typeof(AccidentItemControl),
        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public int Delay
    {
        get => (int)GetValue(DelayProperty);
        set => SetValue(DelayProperty, value);
    }

    /// <summary>
    /// Defaults to false.
    /// </summary>
    public static readonly DependencyProperty IsVisibleTempProperty = DependencyProperty.Register(
        nameof(IsVisibleTemp), typeof(bool), typeof(AccidentItemControl), new PropertyMetadata(false));

    public bool IsVisibleTemp
    {
        get => (bool)GetValue(IsVisibleTempProperty);
        set => SetValue(IsVisibleTempProperty, value);
    }

    public static readonly DependencyProperty TempMaxProperty = DependencyProperty.Register(
        nameof(TempMax), typeof(int), typeof(AccidentItemControl), new PropertyMetadata(0));

    public int TempMax
    {
        get => (int)GetValue(TempMaxProperty);
        set => SetValue(TempMaxProperty, value);
    }

    public static readonly DependencyProperty TempMinProperty = DependencyProperty.Register(
        nameof(TempMin), typeof(int), typeof(AccidentItemControl), new PropertyMetadata(0));

    public int TempMin
    {
        get => (int)GetValue(TempMinProperty);
        set => SetValue(TempMinProperty, value);
    }

    /// <summary>
    /// Temp uses plain PropertyMetadata, unlike Delay, so a binding to it is one-way unless the
    /// binding asks for TwoWay.
    /// </summary>
    public static readonly DependencyProperty TempProperty = DependencyProperty.Register(
        nameof(Temp), typeof(int), typeof(AccidentItemControl), new PropertyMetadata(0));

    public int Temp
    {
        get => (int)GetValue(TempProperty);
        set => SetValue(TempProperty, value);
    }

    #endregion
}
