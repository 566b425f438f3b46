/*
 * WPF page for the exhaust fan settings that exposes the injected view model as ViewModel and sets
 * itself as DataContext, so XAML bindings go through that property.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Algorithm;

public partial class ExhaustFanSettingsPage : Page, INavigableView<ExhaustFanSettingsViewModel>
{
    public ExhaustFanSettingsViewModel ViewModel { get; }
    
    public static string NamePage = "Вытяжной вентилятор";

    public ExhaustFanSettingsPage(ExhaustFanSettingsViewModel vm)
    {
        ViewModel = vm;
        // DataContext is set before InitializeComponent, so bindings created while the XAML loads
        // already see this page.
        DataContext = this;

        InitializeComponent();
    }
}
