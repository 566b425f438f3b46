/*
 * Keeps the injected view model as ViewModel and makes the page its own DataContext, so bindings
 * go through ViewModel.
 */
using System.Windows.Controls;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.ViewModels.Pages.M3City.Settings.SettingsItem;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Settings.SettingsItem;

public partial class ControllerModePage : Page, INavigableView<ControllerModeViewModel>, INavigablePage
{
    public ControllerModeViewModel ViewModel { get; }

    /// <summary>
    /// PageName copies this once per construction, so reassigning NamePage later does not rename a
    /// page already built.
    /// </summary>
    public static string NamePage = "Режим контроллера";

    public string PageName { get; } = NamePage;

    public ControllerModePage(ControllerModeViewModel vm)
    {
        ViewModel = vm;
        DataContext = this;

        InitializeComponent();
    }
}
