/*
 * Parameterless WPF page for the connection section whose only logic is giving a display name
 * through PageName.
 */
using RecoveryTools.Abstractions.Main;
using System.Windows.Controls;

namespace RecoveryTools.Views.Pages.M3City.Connections;

public partial class ConnectionWrapperPage : Page, INavigablePage
{
    public static string NamePage = "Подключение";
    
    public string PageName { get; } = NamePage;

    public ConnectionWrapperPage()
    {
        InitializeComponent();
    }
}
