/*
 * Code-behind for the application log page, which receives its view model through the
 * IApplicationLogs interface and serves as its own DataContext for bindings.
 */
using System.Windows.Controls;
using RecoveryTools.Abstractions.Core;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.ViewModels.Pages.ApplicationLogs;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.LogsApp;

/// <summary>
/// Interaction logic for ApplicationLogs.xaml
/// </summary>
public partial class ApplicationLogs : Page, INavigableView<ApplicationLogsViewModel>, INavigablePage
{
    public ApplicationLogsViewModel ViewModel { get; }

    public string PageName { get; } = NamePage;

    public static string NamePage = "Лог приложения";

    public ApplicationLogs(IApplicationLogs vm)
    {
        // The as-cast leaves ViewModel null when the injected object is not an
        // ApplicationLogsViewModel.
        ViewModel   = vm as ApplicationLogsViewModel;
        DataContext = this;

        InitializeComponent();
    }
}
