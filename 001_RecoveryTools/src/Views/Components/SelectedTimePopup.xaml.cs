/*
 * Time picker control that places its TimePopup on screen just below its own bottom edge. On each
 * layout pass, the handler turns a point on that edge into screen coordinates and sets the popup
 * to absolute placement there, so the popup is repositioned whenever layout changes. The remaining
 * members are dependency properties for the hour and minute lists, their selected items, the
 * popup's open state, a visibility flag and a command.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace RecoveryTools.Views.Components;

/// <summary>
/// Interaction logic for SelectedTimePopup.xaml
/// </summary>
public partial class SelectedTimePopup : UserControl
{
    public SelectedTimePopup()
    {
        InitializeComponent();


    }


    /// <summary>
    /// These are plain fields, not dependency properties, and they are read on every layout pass.
    /// Offset moves the anchor right in the control's own units before conversion, and ButtonOffset
    /// is added to the final screen X.
    /// </summary>
    public int Offset = 10; // сдвиг по горизонтали
    public int ButtonOffset = 0; // сдвиг по горизонтали

    /// <summary>
    /// Sets Placement, HorizontalOffset and VerticalOffset on every call, so the latest layout pass
    /// decides the popup's position; no other member of this class moves TimePopup.
    /// </summary>
    public void TimeSpanDockPanel_LayoutUpdated(object sender, EventArgs e)
    {
        // LayoutUpdated reaches every handler after any layout, also while this control is in no
        // shown window, where PointToScreen throws.
        var source = PresentationSource.FromVisual(this);
        if (source == null) return;

        // появление popup под кнопкой
        var h = ActualHeight;
        // The anchor sits Offset units right of the left edge, on the bottom edge; with Offset 10
        // and ActualHeight 30 it is (10, 30).
        var p1 = new Point(Offset, h);
        var parent = TransformToAncestor(this);
        var p2 = parent.Transform(p1);
        // Screen pixels are turned into device-independent units, which the offsets are in.
        var screenPoint = source.CompositionTarget.TransformFromDevice.Transform(PointToScreen(p2));
        // Absolute placement treats the offsets as screen coordinates rather than positions
        // relative to a target, which is why the point was converted first. Example at 144 DPI:
        // PointToScreen gives pixels such as (300, 450), the factor 96/144 turns them into (200,
        // 300), and with ButtonOffset 0 the popup's offsets become 200 and 300.
        TimePopup.Placement = PlacementMode.Absolute;
        TimePopup.HorizontalOffset = screenPoint.X + ButtonOffset; //горизонтальный сдвиг
        TimePopup.VerticalOffset = screenPoint.Y; //вертикальный сдвиг

    }


    #region Dependency Property
    public static readonly DependencyProperty IsVisibilityTimeProperty =
        DependencyProperty.Register(nameof(IsVisibilityTime), typeof(bool), typeof(SelectedTimePopup), new PropertyMetadata(false));

    public static readonly DependencyProperty IsVisibleButtonProperty =
        DependencyProperty.Register(nameof(IsVisibleButton), typeof(bool), typeof(SelectedTimePopup), new FrameworkPropertyMetadata(true));

    /// <summary>
    /// IsOpenTimeSpans, HoursSelectedItem and MinutesSelectedItem are all two-way by default, so
    /// changes made inside the control reach the bound source without setting a mode.
    /// </summary>
    public static readonly DependencyProperty IsOpenTimeSpansProperty =
        DependencyProperty.Register(nameof(IsOpenTimeSpans), typeof(bool), typeof(SelectedTimePopup), new FrameworkPropertyMetadata(default(bool), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// Hours binds two-way by default while Minutes uses plain PropertyMetadata, so assigning a new
    /// Minutes collection from inside the control does not reach a one-way-bound source.
    /// </summary>
    public static readonly DependencyProperty HoursProperty =
        DependencyProperty.Register(nameof(Hours), typeof(ObservableCollection<string>), typeof(SelectedTimePopup), new FrameworkPropertyMetadata(new ObservableCollection<string>(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty HoursSelectedItemProperty =
        DependencyProperty.Register(nameof(HoursSelectedItem), typeof(string), typeof(SelectedTimePopup), new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty MinutesProperty =
        DependencyProperty.Register(nameof(Minutes), typeof(ObservableCollection<string>), typeof(SelectedTimePopup), new PropertyMetadata(new ObservableCollection<string>()));

    public static readonly DependencyProperty MinutesSelectedItemProperty =
        DependencyProperty.Register(nameof(MinutesSelectedItem), typeof(string), typeof(SelectedTimePopup), new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// No metadata is given, so the command defaults to null until it is bound.
    /// </summary>
    public static readonly DependencyProperty UpdateTimeFromUserCommandProperty =
    DependencyProperty.Register(nameof(UpdateTimeFromUserCommand), typeof(ICommand), typeof(SelectedTimePopup));

    public bool IsVisibilityTime
    {
        get => (bool)GetValue(IsVisibilityTimeProperty);
        set => SetValue(IsVisibilityTimeProperty, value);
    }

    public bool IsVisibleButton
    {
        get => (bool)GetValue(IsVisibleButtonProperty);
        set => SetValue(IsVisibleButtonProperty, value);
    }
    public bool IsOpenTimeSpans
    {
        get => (bool)GetValue(IsOpenTimeSpansProperty);
        set => SetValue(IsOpenTimeSpansProperty, value);
    }

    public ObservableCollection<string> Hours
    {
        get => (ObservableCollection<string>)GetValue(HoursProperty);
        set => SetValue(HoursProperty, value);
    }

    public string HoursSelectedItem
    {
        get => (string)GetValue(HoursSelectedItemProperty);
        set => SetValue(HoursSelectedItemProperty, value);
    }

    public ObservableCollection<string> Minutes
    {
        get => (ObservableCollection<string>)GetValue(MinutesProperty);
        set => SetValue(MinutesProperty, value);
    }

    public string MinutesSelectedItem
    {
        get => (string)GetValue(MinutesSelectedItemProperty);
        set => SetValue(MinutesSelectedItemProperty, value);
    }

    public ICommand UpdateTimeFromUserCommand
    {
        get => (ICommand)GetValue(UpdateTimeFromUserCommandProperty);
        set => SetValue(UpdateTimeFromUserCommandProperty, value);
    }


    #endregion
}
