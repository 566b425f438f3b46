/*
 * Code-behind for an alarm settings page that stores its injected view model and sets itself as
 * DataContext.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Accidents;

/// <summary>
/// Interaction logic for AccidentDI5.xaml
/// </summary>
public partial class AccidentDI5 : Page, INavigableView<AccidentDI5ViewModel>
{
    public AccidentDI5ViewModel ViewModel { get; }

    public static string NamePage = "Пожарная тревога (DI5)";

    public AccidentDI5(AccidentDI5ViewModel vm)
    {
        ViewModel   = vm;
        // Assigned before InitializeComponent so XAML bindings find the page while loading.
        DataContext = this;

        InitializeComponent();
    }
}
