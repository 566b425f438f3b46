/*
 * Code-behind for the winter/summer mode settings page, which keeps its injected view model and
 * sets itself as DataContext.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Algorithm;

/// <summary>
/// Interaction logic for WinterSummerMode.xaml
/// </summary>
public partial class WinterSummerMode : Page, INavigableView<WinterSummerModeViewModel>
{
    public WinterSummerModeViewModel ViewModel { get; }

    public static string NamePage = "Режим Зима/Лето";

    public WinterSummerMode(WinterSummerModeViewModel viewModel)
    {
        ViewModel   = viewModel;
        // Set before InitializeComponent so bindings resolve against this page while the XAML
        // loads.
        DataContext = this;

        InitializeComponent();
    }
}
