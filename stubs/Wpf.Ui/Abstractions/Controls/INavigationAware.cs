// Stand-in for the WPF control library's contract of a view model told when its page is shown and left.
namespace Wpf.Ui.Abstractions.Controls;

public interface INavigationAware
{
    Task OnNavigatedToAsync();

    Task OnNavigatedFromAsync();
}
