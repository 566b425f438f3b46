/*
 * WPF page for electric heating settings: it keeps the injected view model and theme service, sets
 * itself as DataContext so XAML binds through ViewModel, and reports its display name for
 * navigation.
 */
using System.Windows.Controls;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.ViewModels.Pages.M3City.Settings.Algorithm;
using Wpf.Ui;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.Algorithm;

public partial class ElectricModePage : Page, INavigableView<ElectricModeViewModel>, INavigablePage
{
    private readonly IThemeService _theme;
    public ElectricModeViewModel ViewModel { get; }
    
    public static string NamePage = "Электрический нагрев";
    
    /// <summary>
    /// PageName copies the static NamePage once per instance at construction, so later assignments
    /// to NamePage don't change pages already built.
    /// </summary>
    public string PageName { get; } = NamePage;

    public ElectricModePage(ElectricModeViewModel vm, IThemeService theme)
    {
        _theme = theme;
        ViewModel = vm;
        DataContext = this;

        InitializeComponent();
    }
}
