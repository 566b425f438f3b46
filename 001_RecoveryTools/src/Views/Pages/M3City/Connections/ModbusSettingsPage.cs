/*
 * WPF page for Modbus slave settings; it stores the injected view model and sets itself as
 * DataContext so XAML binds through ViewModel.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Connections;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Connections;

public partial class ModbusSettingsPage : Page, INavigableView<ModbusSettingsViewModel>
{
    public ModbusSettingsViewModel ViewModel { get; }
    
    public static string NamePage = "Modbus slave";

    public ModbusSettingsPage(ModbusSettingsViewModel vm)
    {
        ViewModel = vm;
        // Set before InitializeComponent so bindings made while loading the XAML resolve against
        // this page.
        DataContext = this;

        InitializeComponent();
    }

}
