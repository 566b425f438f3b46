/*
 * Code-behind for an alarm settings page that keeps its injected view model and acts as its own
 * DataContext for XAML bindings.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Accidents;

/// <summary>
/// Interaction logic for AccidentDI1.xaml
/// </summary>
public partial class AccidentDI1 : Page, INavigableView<AccidentDI1ViewModel>
{
    public AccidentDI1ViewModel ViewModel { get; }

    public static string NamePage = "Авария приточного вентилятора (DI1)";

    public AccidentDI1(AccidentDI1ViewModel vm)
    {
        ViewModel   = vm;
        DataContext = this;

        // Copies the page caption into the view model's Title before the XAML loads.
        ViewModel.Title = NamePage;
        InitializeComponent();
    }
}
