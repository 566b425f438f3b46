using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.SettingsItem;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Settings;

/// <summary>
/// Its title is the static PageName (the menu reads it so), so the page is no INavigablePage, whose
/// PageName is an instance property.
/// </summary>
public partial class NameSettingsPage : Page, INavigableView<NameSettingsViewModel>
{
    public NameSettingsViewModel ViewModel { get; }

    public static string PageName = "Имя устройства";

    public NameSettingsPage(NameSettingsViewModel vm)
    {
        ViewModel = vm;
        DataContext = this;

        InitializeComponent();
    }
}
