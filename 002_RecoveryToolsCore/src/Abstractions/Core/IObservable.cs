namespace RecoveryTools.Abstractions.Core;

public interface IObservable
{
    void AddObserver(IObserver o);
    void RemoveObserver(IObserver o);
    void NotifyObservers<T>(T message, object msg = null);

    /// <summary>
    /// Several payload values are handed on together as one object[].
    /// </summary>
    void NotifyObservers<T>(T message, params object[] msgs) => NotifyObservers(message, (object)msgs);
}
