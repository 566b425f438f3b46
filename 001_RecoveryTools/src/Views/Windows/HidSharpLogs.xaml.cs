/*
 * Each window takes the shared HidSharpLogsViewModel, exposes it as ViewModel and binds through
 * itself as DataContext.
 */
using System.Windows;
using RecoveryTools.ViewModels.Pages.ApplicationLogs;

namespace RecoveryTools.Views.Windows;

/// <summary>
/// The HID exchange log window.
/// </summary>
public partial class HidSharpLogs : Window
{
    public HidSharpLogsViewModel ViewModel { get; }

    public HidSharpLogs(HidSharpLogsViewModel vm)
    {
        ViewModel = vm;
        DataContext = this;

        InitializeComponent();
    }
}
