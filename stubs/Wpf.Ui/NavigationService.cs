// Stand-in for the WPF control library's navigation service: binds a navigation view to the page provider.
using Wpf.Ui.Abstractions;
using Wpf.Ui.Controls;

namespace Wpf.Ui;

public interface INavigationService
{
    void SetNavigationControl(INavigationView navigation);
}

public class NavigationService : INavigationService
{
    private readonly INavigationViewPageProvider _pageProvider;
    private INavigationView? _navigation;

    public NavigationService(INavigationViewPageProvider pageProvider)
    {
        _pageProvider = pageProvider;
    }

    public void SetNavigationControl(INavigationView navigation)
    {
        _navigation = navigation;
        _navigation.SetPageProviderService(_pageProvider);
    }
}
