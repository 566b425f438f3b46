// Stand-in for the WPF control library's navigation window contract (the members MainWindow implements).
using Wpf.Ui.Abstractions;
using Wpf.Ui.Controls;

namespace Wpf.Ui;

public interface INavigationWindow
{
    INavigationView GetNavigation();

    bool Navigate(Type pageType);

    void SetPageService(INavigationViewPageProvider navigationViewPageProvider);

    void ShowWindow();

    void CloseWindow();

    void SetServiceProvider(IServiceProvider serviceProvider);
}
