/*
 * Receiver of IObservable messages: a message of any type and its payload, possibly an object[].
 */
namespace RecoveryTools.Abstractions.Core;

public interface IObserver
{
    void Update<T>(T message, object msg);
}
