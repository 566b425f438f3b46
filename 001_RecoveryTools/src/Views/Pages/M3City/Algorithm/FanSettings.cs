/*
 * WPF page for fan settings; it holds the injected view model and binds through itself, so XAML
 * reaches the view model via ViewModel.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Algorithm;

public partial class FanSettings : Page, INavigableView<FanSettingsViewModel>
{
    public FanSettingsViewModel ViewModel { get; }
    
    public static string NamePage = "Настройка вентиляторов";

    public FanSettings(FanSettingsViewModel vm)
    {
        ViewModel = vm;
        // Set before InitializeComponent so bindings resolve against this page when the XAML
        // loads.
        DataContext = this;

        InitializeComponent();
    }
}
