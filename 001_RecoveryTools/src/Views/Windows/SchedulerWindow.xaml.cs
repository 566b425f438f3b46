/*
 * Edits a single SchedulerItem in a window bound to itself, so the XAML reaches the item through
 * ViewModel. Show(item) attaches the item, subscribes to SchedulerService errors and to the item's
 * close request, and paints the combo box border red if the item is already in error; a new
 * selection restores the saved border and clears IsError. While the window is loaded, any mouse
 * press outside the time picker, and any move or resize of the window found at load, closes the
 * time span list.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using RecoveryTools.Core.Services;
using RecoveryTools.Model;
using Application = System.Windows.Application;
using Point = System.Windows.Point;
using Window = System.Windows.Window;


namespace RecoveryTools.Views.Windows;

public partial class SchedulerWindow
{
    /// <summary>
    /// Set on load to the window of the last SchedulerWindow found in Application.Current.Windows.
    /// </summary>
    private Window? _window;
    /// <summary>
    /// The border brush saved at the first error; while it is null, selection changes leave the
    /// border and IsError alone.
    /// </summary>
    private Brush? _prevValue;

    public SchedulerItem? ViewModel { get; private set; }

    public SchedulerWindow()
    {
        InitializeComponent();

        Closing += SchedulerWindow_Closing;
        Loaded += SchedulerWindow_Loaded;
        Unloaded += SchedulerWindow_Unloaded;
        TimeSpanDockPanel.ButtonOffset = -20;
        TimeSpanDockPanel.Offset = 25;
    }

    public void Show(SchedulerItem item)
    {
        // Show(item) must be used rather than the plain Show, since it sets ViewModel, which the
        // handlers below dereference.
        SchedulerService.Instance.Error += SetError;
        ViewModel = item;
        DataContext = this;

        ViewModel.CloseWindowEvent += CloseWindow;

        BoxElement.SelectionChanged += BoxElement_SelectionChanged;

        if (ViewModel.IsError)
        {
            SetError();
        }

        Show();
        // Calls the panel's layout handler directly, with null arguments, once the window has been
        // shown.
        TimeSpanDockPanel.TimeSpanDockPanel_LayoutUpdated(null, null);
    }

    private void BoxElement_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if (_prevValue == null)
        {
            return;
        }

        BoxElement.BorderBrush = _prevValue;
        ViewModel!.IsError = false;
    }

    public void CloseWindow()
    {
        SchedulerService.Instance.Error -= SetError;

        ViewModel!.SetErrorHandler -= SetError;
        Close();
    }

    private void SetError()
    {
        // The ??= keeps the first saved brush, so repeated errors never store the red brush as the
        // one to restore.
        _prevValue ??= BoxElement.BorderBrush;

        BoxElement.BorderBrush =
            new SolidColorBrush(Colors.Red);
    }

    public SchedulerItem GetItem() => ViewModel;


    /// <summary>
    /// Also runs when the user closes the window directly, so the handlers are detached on that
    /// path too.
    /// </summary>
    private void SchedulerWindow_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
    {
        ViewModel!.CloseWindowEvent -= CloseWindow;
        SchedulerService.Instance.Error -= SetError;
    }

    /// <summary>
    /// Walks up from the clicked element until it reaches the container (true) or runs out of
    /// parents (false).
    /// </summary>
    private bool IsInside(DependencyObject? clickedElement, DependencyObject container)
    {
        while (clickedElement != null)
        {
            if (clickedElement == container)
                return true;
            // Falls back to the logical parent when an element has no visual parent, so the walk
            // can continue past such an element; a content element such as a Run has only that.
            clickedElement = (clickedElement is Visual or System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(clickedElement) : null) ??
                             LogicalTreeHelper.GetParent(clickedElement);
        }

        return false;
    }

    private void SchedulerWindow_Loaded(object sender, RoutedEventArgs e)
    {
        // With several scheduler windows open, the last one listed is the one that gets the
        // handlers.
        foreach (object obj in System.Windows.Application.Current.Windows)
        {
            if (obj is SchedulerWindow)
            {
                _window = Window.GetWindow((SchedulerWindow)obj);
            }
        }

        if (_window == null)
        {
            return;
        }


        // PreviewMouseDown tunnels, so this window sees every press before the child controls
        // handle it.
        _window.PreviewMouseDown += Window_PreviewMouseDown;
        _window.SizeChanged += Window_Location_Changed;
        _window.LocationChanged += Window_Location_Changed;
    }

    private void SchedulerWindow_Unloaded(object sender, RoutedEventArgs e)
    {
        if (_window == null)
        {
            return;
        }

        _window.PreviewMouseDown -= Window_PreviewMouseDown;
        _window.SizeChanged -= Window_Location_Changed;
        _window.LocationChanged -= Window_Location_Changed;
    }

    private void Window_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        TimeSpanDockPanel.TimeSpanDockPanel_LayoutUpdated(null, null);

        if (!ViewModel!.IsOpenTimeSpans)
        {
            return;
        }

        var clickedElement = e.OriginalSource as DependencyObject;

        // Presses inside the picker leave the list open.
        if (IsInside(clickedElement, TimeSpanDockPanel.TimePicketCustom))
        {
            return;
        }

        // Deferred through BeginInvoke, so the close happens after the current mouse event has
        // finished routing.
        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
        {
            ViewModel.IsOpenTimeSpans = false;
        }));
    }

    private void Window_Location_Changed(object? sender, EventArgs e)
    {
        // Any move or resize closes the list; Func<bool> fits because the assignment expression
        // yields a bool.
        Application.Current.Dispatcher.BeginInvoke(new Func<bool>(() => ViewModel!.IsOpenTimeSpans = false));
    }
}
