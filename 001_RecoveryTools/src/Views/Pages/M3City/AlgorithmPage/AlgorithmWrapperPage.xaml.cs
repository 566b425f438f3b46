/*
 * Code-behind for a page without a view model that only loads its XAML and exposes the NamePage
 * caption through PageName.
 */
using System.Windows.Controls;
using RecoveryTools.Abstractions.Main;

namespace RecoveryTools.Views.Pages.M3City.AlgorithmPage;

/// <summary>
/// Interaction logic for AlgorithmWrapperPage.xaml
/// </summary>
public partial class AlgorithmWrapperPage : Page, INavigablePage
{
    public string PageName { get; } = NamePage;
    public static string NamePage = "Алгоритм";

    public AlgorithmWrapperPage()
    {
        InitializeComponent();
    }
}
