// Stand-in for the WPF control library's contract of a page with a view model.
namespace Wpf.Ui.Abstractions.Controls;

public interface INavigableView<out T>
{
    T ViewModel { get; }
}
