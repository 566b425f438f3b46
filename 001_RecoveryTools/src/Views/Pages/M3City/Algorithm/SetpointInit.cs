/*
 * WPF page for the setpoint limit settings; it stores the injected view model and binds through
 * itself, so XAML reaches it via ViewModel.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Algorithm;

public partial class SetpointInit : Page, INavigableView<SetpointInitViewModel>
{
    public SetpointInitViewModel ViewModel { get; }
    
    public static string NamePage = "Ограничение уставки";

    public SetpointInit(SetpointInitViewModel vm)
    {
        ViewModel = vm;
        // Set before InitializeComponent so bindings resolve once the XAML loads.
        DataContext = this;

        InitializeComponent();
    }
}
