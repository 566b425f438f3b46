/*
 * WPF page for timing settings; it holds the injected view model and binds through itself so XAML
 * reaches it via ViewModel.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Algorithm;

public partial class TimingSettingsPage : Page, INavigableView<TimingSettingsViewModel>
{
    public TimingSettingsViewModel ViewModel { get; }
    
    public static string NamePage = "Тайминги";

    public TimingSettingsPage(TimingSettingsViewModel vm)
    {
        ViewModel = vm;
        // Set before InitializeComponent so bindings created from the XAML already see this page.
        DataContext = this;

        InitializeComponent();
    }
}
