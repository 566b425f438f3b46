/*
 * Code-behind for an alarm settings page that stores its injected view model and exposes itself as
 * DataContext, so bindings go through ViewModel.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Accidents;

/// <summary>
/// Interaction logic for AccidentDI2.xaml
/// </summary>
public partial class AccidentDI2 : Page, INavigableView<AccidentDI2ViewModel>
{
    public AccidentDI2ViewModel ViewModel { get; }

    public static string NamePage = "Угроза вытяжного вентилятора (DI2)";

    public AccidentDI2(AccidentDI2ViewModel viewModel)
    {
        ViewModel   = viewModel;
        DataContext = this;

        // The caption is pushed into the view model's Title before InitializeComponent runs.
        ViewModel.Title = NamePage;
        InitializeComponent();
    }
}
