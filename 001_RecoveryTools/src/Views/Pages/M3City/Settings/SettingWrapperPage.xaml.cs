using System.Windows.Controls;
using RecoveryTools.Abstractions.Main;

namespace RecoveryTools.Views.Pages.M3City.Settings;

/// <summary>
/// Group header of the device name and time pages; it has no view model.
/// </summary>
public partial class SettingWrapperPage : Page, INavigablePage
{
    public static string NamePage = "Общие настройки";

    public string PageName { get; } = NamePage;

    public SettingWrapperPage()
    {
        InitializeComponent();
    }
}
