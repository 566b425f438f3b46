/*
 * Code-behind for a page without a view model that only loads its XAML and reports the NamePage
 * caption through PageName.
 */
using System.Windows.Controls;
using RecoveryTools.Abstractions.Main;

namespace RecoveryTools.Views.Pages.M3City.Accidents;

/// <summary>
/// Interaction logic for AccidentWrapperPage.xaml
/// </summary>
public partial class AccidentWrapperPage : Page, INavigablePage
{
    public string PageName { get; } = NamePage;

    public static string NamePage = "Аварии";


    public AccidentWrapperPage()
    {
        InitializeComponent();
    }
}
