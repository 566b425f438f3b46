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

        // The selector chooses a template only for new content, so it is set again when IsServer
        // changes to have the server or local template chosen anew.
        var selector = UpdateContent.ContentTemplateSelector;
        vm.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(SoftwareUpdateViewModel.IsServer))
            {
                UpdateContent.ContentTemplateSelector = null;
                UpdateContent.ContentTemplateSelector = selector;
            }
        };
    }
}
