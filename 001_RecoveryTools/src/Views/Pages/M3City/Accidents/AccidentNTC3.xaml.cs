/*
 * Code-behind for a sensor alarm settings page that stores its injected view model and is its own
 * DataContext for bindings.
 */
using System;
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Accidents;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Accidents;

/// <summary>
/// Interaction logic for AccidentNTC3.xaml
/// </summary>
public partial class AccidentNTC3 : Page, INavigableView<AccidentNTC3ViewModel>
{
    public AccidentNTC3ViewModel ViewModel { get; }

    /// <summary>
    /// Environment.NewLine breaks the caption into two lines for display.
    /// </summary>
    public static string NamePage = "Ошибка датчика температуры" + Environment.NewLine +
                                    "обратной воды (NTC3)";

    public AccidentNTC3(AccidentNTC3ViewModel vm)
    {
        ViewModel   = vm;
        DataContext = this;

        InitializeComponent();
    }
}
