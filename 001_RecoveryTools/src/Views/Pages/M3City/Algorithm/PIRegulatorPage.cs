/*
 * WPF page for the PI regulator settings; it keeps the injected view model and sets itself as
 * DataContext so XAML binds through ViewModel.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Algorithm;

public partial class PIRegulatorPage : Page, INavigableView<PIRegulatorViewModel>
{
    public PIRegulatorViewModel ViewModel { get; }
    
    public static string NamePage = "ПИ регулятор";

    public PIRegulatorPage(PIRegulatorViewModel viewModel)
    {
        ViewModel = viewModel;
        // Set before InitializeComponent so bindings see this page while the XAML loads.
        DataContext = this;

        InitializeComponent();
    }
}
