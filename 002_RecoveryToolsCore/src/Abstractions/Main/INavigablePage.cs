/*
 * Declares a page that can be navigated to, known by its PageName.
 */
namespace RecoveryTools.Abstractions.Main;

public interface INavigablePage
{
    string PageName { get; }
}
