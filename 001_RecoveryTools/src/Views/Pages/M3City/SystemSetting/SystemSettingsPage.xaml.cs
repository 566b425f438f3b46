/*
 * Holds the injected SystemSettingsViewModel as ViewModel and sets the page itself as DataContext,
 * so its XAML binds through ViewModel; PageName takes NamePage's value once, when the page is
 * built.
 */
using System.Windows.Controls;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.ViewModels.Pages.M3City.Settings.SystemSettings;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.SystemSetting;

public partial class SystemSettingsPage : Page, INavigableView<SystemSettingsViewModel>, INavigablePage
{
    public SystemSettingsViewModel ViewModel { get; }

    public static string NamePage = "Системные настройки";

    public string PageName { get; } = NamePage;

    public SystemSettingsPage(SystemSettingsViewModel vm)
    {
        ViewModel = vm;
        DataContext = this;

        InitializeComponent();
    }
}
