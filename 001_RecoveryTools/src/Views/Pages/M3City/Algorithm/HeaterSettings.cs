/*
 * WPF page for heater settings that holds the injected view model, binds through itself and gives
 * a display name to the navigation code via PageName.
 */
using System.Windows.Controls;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Algorithm;

public partial class HeaterSettings : Page, INavigableView<HeaterSettingsViewModel>, INavigablePage
{
    public HeaterSettingsViewModel ViewModel { get; }
    
    public static string NamePage = "Настройка калорифера";
    
    /// <summary>
    /// Copied from the static NamePage when the page is constructed, not read live.
    /// </summary>
    public string PageName { get; } = NamePage;

    public HeaterSettings(HeaterSettingsViewModel viewModel)
    {
        ViewModel = viewModel;
        DataContext = this;

        InitializeComponent();
    }
    
    /// <summary>
    /// Always returns an empty string; no icon theme name is supplied here.
    /// </summary>
    public string GetIconTheme() { return ""; }
}
