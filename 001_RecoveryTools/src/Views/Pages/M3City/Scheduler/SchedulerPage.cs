/*
 * WPF page listing scheduler items; double-clicking a row opens one SchedulerWindow resolved from
 * the service provider and shared by all instances of the page. When that window closes, the
 * edited item it returns replaces the list entry at the row that was clicked. The static window
 * reference and open flag are kept across pages, and CloseOpenWindow lets other code close the
 * window.
 */
using Microsoft.Extensions.DependencyInjection;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Scheduler;
using System;
using System.Windows;
using System.Windows.Input;
using RecoveryTools.Helpers;
using RecoveryTools.Model;
using RecoveryTools.Views.Windows;
using Wpf.Ui.Abstractions.Controls;
using Wpf.Ui.Controls;

namespace RecoveryTools.Views.Pages.M3City.Scheduler;

public partial class SchedulerPage : INavigableView<SchedulerPageViewModel>, INavigablePage
{
    public SchedulerPageViewModel ViewModel { get; }
    
    private IServiceProvider _provider;

    public static string NamePage = "Планировщик";

    public string PageName { get; } = NamePage;

    public SchedulerPage(SchedulerPageViewModel viewModel, IServiceProvider provider)
    {
        ViewModel = viewModel;
        DataContext = this;
        _provider = provider;
        InitializeComponent();
    }

    /// <summary>
    /// Static, so at most one window reference and one open flag exist for all instances of this
    /// page.
    /// </summary>
    private static SchedulerWindow _openWindow;
    private static bool _isOpen;

    public static void CloseOpenWindow()
    {
        if (_openWindow == null) { return; }

        // Any exception from Close is swallowed, so callers can close without checking the
        // window's state first.
        try { _openWindow.Close(); }
        catch { }
    }

    private void EditButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (sender is not Button btn) { return; }
        
        var item = btn.FindParent<System.Windows.Controls.ListViewItem>();
        if (item == null) { return; }

        var listView = item.FindParent<System.Windows.Controls.ListView>();
    }

    private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (sender is not System.Windows.Controls.ListView listView) { return; }

        var context = (SchedulerItem)listView.SelectedItem;
        var index = listView.SelectedIndex;
        
        // An index of -1 means no row is selected, so no window is opened.
        if (index == -1) { return; }
        
        if (!_isOpen)
        {
            // The window is resolved from the service provider and shown on a later dispatcher
            // pass with the selected item.
            _openWindow = _provider.GetRequiredService<SchedulerWindow>();

            Dispatcher.BeginInvoke(() =>
            {
                _openWindow.Show(context);
                _isOpen = true;

                _openWindow.Topmost = true;
                _openWindow.Focus();

                // The index is taken at double-click time: double-clicking the third row gives
                // index 2, and on close ViewModel.Items[2] is replaced with GetItem(). The write
                // runs on a later dispatcher pass, while _isOpen is reset at once.
                _openWindow.Closed += (s, args) =>
                {
                    Dispatcher.BeginInvoke(() =>
                    {                      
                        ViewModel.Items[index] = _openWindow.GetItem();
                    });
                    
                    _isOpen = false;
                };
            });
        }
        else
        {
            // A window that is already open is restored from minimized, activated and kept on top
            // instead of a second one being created.
            _openWindow.WindowState = WindowState.Normal;
            _openWindow.Activate();
            _openWindow.Topmost = true;
            _openWindow.Focus();
        }

        // Marks the double click handled so it doesn't route any further.
        e.Handled = true;

    }
}
