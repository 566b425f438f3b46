/*
 * WPF page for the supply fan settings that exposes the injected view model as ViewModel and sets
 * itself as DataContext for the XAML bindings.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Algorithm;

public partial class SupplyFanSettingsPage : Page, INavigableView<SupplyFanSettingsViewModel>
{
    public SupplyFanSettingsViewModel ViewModel { get; }
    
    public static string NamePage = "Приточный вентилятор";

    public SupplyFanSettingsPage(SupplyFanSettingsViewModel vm)
    {
        ViewModel = vm;
        // DataContext is set before InitializeComponent so bindings built from the XAML resolve
        // against this page.
        DataContext = this;

        InitializeComponent();
    }
}
