/*
 * WPF page for miscellaneous settings; it stores the injected view model and sets itself as
 * DataContext so XAML binds through ViewModel.
 */
using System.Windows.Controls;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Algorithm;

public partial class OtherSettingsPage : Page, INavigableView<OtherSettingsViewModel>
{
    public OtherSettingsViewModel ViewModel { get; }
    
    public static string NamePage = "Прочее";

    public OtherSettingsPage(OtherSettingsViewModel vm)
    {
        ViewModel = vm;
        // Set before InitializeComponent so bindings made during XAML load already resolve.
        DataContext = this;

        InitializeComponent();
    }
}
