/*
 * Code-behind for a sensor alarm settings page that keeps its injected view model and is its own
 * DataContext for bindings.
 */
using System;
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Accidents;

/// <summary>
/// Interaction logic for AccidentNTC1.xaml
/// </summary>
public partial class AccidentNTC1 : Page, INavigableView<AccidentNTC1ViewModel>
{
    public AccidentNTC1ViewModel ViewModel { get; }

    /// <summary>
    /// Environment.NewLine breaks the caption into two lines for display.
    /// </summary>
    public static string NamePage = "Ошибка датчика температуры в" + Environment.NewLine +
                                    "канале (NTC1)";

    public AccidentNTC1(AccidentNTC1ViewModel vm)
    {
        ViewModel   = vm;
        DataContext = this;

        InitializeComponent();
    }
}
