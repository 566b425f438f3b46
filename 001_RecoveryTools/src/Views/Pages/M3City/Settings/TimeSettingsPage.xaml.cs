using System.Windows.Controls;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.ViewModels.Pages.M3City.Settings.SettingsItem;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Settings;

public partial class TimeSettingsPage : Page, INavigableView<TimeSettingsViewModel>, INavigablePage
{
    public TimeSettingsViewModel ViewModel { get; }

    public static string NamePage = "Время";

    public string PageName { get; } = NamePage;

    public TimeSettingsPage(TimeSettingsViewModel vm)
    {
        ViewModel = vm;
        DataContext = this;

        InitializeComponent();
    }
}
