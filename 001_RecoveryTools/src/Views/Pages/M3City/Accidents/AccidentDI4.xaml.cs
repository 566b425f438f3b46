/*
 * Code-behind for an alarm settings page that holds its injected view model and sets itself as
 * DataContext.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Accidents;

/// <summary>
/// Interaction logic for AccidentDI4.xaml
/// </summary>
public partial class AccidentDI4 : Page, INavigableView<AccidentDI4ViewModel>
{
    public AccidentDI4ViewModel ViewModel { get; }

    public static string NamePage = "Засорение входного фильтра (DI4)";

    public AccidentDI4(AccidentDI4ViewModel vm)
    {
        ViewModel   = vm;
        // Set before InitializeComponent so bindings resolve against this page while the XAML
        // loads.
        DataContext = this;

        InitializeComponent();
    }
}
