/*
 * Subject whose IObserverProperty observers are all told, without a payload, through
 * NotifyObserversProperty.
 */
namespace RecoveryTools.Abstractions.Core;

public interface IObservableProperty
{
    void AddObserverProperty(IObserverProperty e);
    void RemoveObserverProperty(IObserverProperty e);
    void NotifyObserversProperty();
}
