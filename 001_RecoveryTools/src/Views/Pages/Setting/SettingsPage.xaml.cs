/*
 * Settings page code-behind: the injected SettingsViewModel is stored as ViewModel, the page
 * itself is the DataContext, and PageName is NamePage's value when built.
 */
using System.Windows.Controls;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Setting;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.Setting;

public partial class SettingsPage : Page, INavigableView<SettingsViewModel>, INavigablePage
{
    public SettingsViewModel ViewModel { get; }

    public static string NamePage = "Настройки";

    public string PageName { get; } = NamePage;

    public SettingsPage(SettingsViewModel vm)
    {
        ViewModel = vm;
        DataContext = this;

        InitializeComponent();
    }
}
