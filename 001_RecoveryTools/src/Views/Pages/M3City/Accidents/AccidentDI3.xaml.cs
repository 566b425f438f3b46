/*
 * Code-behind for an alarm settings page that keeps its injected view model and is its own
 * DataContext, so XAML binds through ViewModel.
 */
using System;
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Accidents;

/// <summary>
/// Interaction logic for AccidentDI3.xaml
/// </summary>
public partial class AccidentDI3 : Page, INavigableView<AccidentDI3ViewModel>
{
    public AccidentDI3ViewModel ViewModel { get; }

    /// <summary>
    /// Environment.NewLine splits the caption over two lines.
    /// </summary>
    public static string NamePage = "Угроза замерзания по термостату /" + Environment.NewLine +
                                    "перегрев электронагревателя (DI3)";

    public AccidentDI3(AccidentDI3ViewModel viewModel)
    {
        ViewModel   = viewModel;
        DataContext = this;

        InitializeComponent();
    }
}
