/*
 * Receiver called, with no arguments, through IObservableProperty.NotifyObserversProperty.
 */
namespace RecoveryTools.Abstractions.Core;

public interface IObserverProperty
{
    void UpdateProperty();
}
