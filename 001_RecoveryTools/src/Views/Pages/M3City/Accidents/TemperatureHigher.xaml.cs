/*
 * Code-behind for a temperature alarm settings page that keeps its injected view model and sets
 * itself as DataContext.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Accidents;

/// <summary>
/// Interaction logic for TemperatureHigher.xaml
/// </summary>
public partial class TemperatureHigher : Page, INavigableView<TemperatureHigherViewModel>
{
    public TemperatureHigherViewModel ViewModel { get; }

    public static string NamePage = "Температура меньше допустимой";

    public TemperatureHigher(TemperatureHigherViewModel vm)
    {
        ViewModel   = vm;
        // Set before InitializeComponent so bindings resolve against this page while the XAML
        // loads.
        DataContext = this;

        InitializeComponent();
    }
}
