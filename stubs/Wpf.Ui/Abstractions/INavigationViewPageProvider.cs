// Stand-in for the WPF control library's page provider contract: gives the page object for a page type.
namespace Wpf.Ui.Abstractions;

public interface INavigationViewPageProvider
{
    object? GetPage(Type pageType);
}
