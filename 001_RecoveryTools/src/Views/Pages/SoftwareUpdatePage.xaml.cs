using System.Windows.Controls;
using RecoveryTools.Abstractions.Main;
using RecoveryTools.ViewModels.Pages.SoftUpdate;
using Wpf.Ui.Abstractions.Controls;

namespace RecoveryTools.Views.Pages;

public partial class SoftwareUpdatePage : Page, INavigableView<SoftwareUpdateViewModel>, INavigablePage
{
    public SoftwareUpdateViewModel ViewModel { get; }

    public static string NamePage = "Обновление ПО";

    public string PageName { get; } = NamePage;

    public SoftwareUpdatePage(SoftwareUpdateViewModel vm)
    {
        ViewModel = vm;
        DataContext = this;

        InitializeComponent();
    }
}
