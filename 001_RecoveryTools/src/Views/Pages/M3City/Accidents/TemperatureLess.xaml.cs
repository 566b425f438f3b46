/*
 * Code-behind for a temperature alarm settings page that holds its injected view model and sets
 * itself as DataContext.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Accidents;

/// <summary>
/// Interaction logic for TemperatureLess.xaml
/// </summary>
public partial class TemperatureLess : Page, INavigableView<TemperatureLessViewModel>
{
    public TemperatureLessViewModel ViewModel { get; }

    public static string NamePage = "Температура больше допустимой";

    public TemperatureLess(TemperatureLessViewModel vm)
    {
        ViewModel   = vm;
        // Assigned before InitializeComponent so XAML bindings find the page during loading.
        DataContext = this;

        InitializeComponent();
    }
}
