/*
 * Keeps the injected WebInterfaceViewModel as ViewModel and makes the page its own DataContext, so
 * bindings reach the model through ViewModel; PageName holds NamePage's value at construction.
 */
using System.Windows.Controls;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.ViewModels.Pages.M3City.Settings.WebInterface;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages.M3City.WebInterface;

public partial class WebInterfacePage : Page, INavigableView<WebInterfaceViewModel>, INavigablePage
{
    public WebInterfaceViewModel ViewModel { get; }

    public static string NamePage = "Веб-интерфейс";

    public string PageName { get; } = NamePage;

    public WebInterfacePage(WebInterfaceViewModel vm)
    {
        ViewModel = vm;
        DataContext = this;

        InitializeComponent();
    }
}
