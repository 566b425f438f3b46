/*
 * Keeps a list of observers and passes each notification's message and optional extra object to
 * every registered observer in registration order. An observer added twice is notified twice, and
 * Remove drops only its first occurrence.
 */
using RecoveryTools.Abstractions.Core;

namespace RecoveryTools.Core.Services
{

    public class RecoveryObservable : IObservable
    {
        #region IObserver
        private List<IObserver> _observers { get; } = [];


        public void AddObserver(IObserver o)
        {
            _observers.Add(o);
        }
        public void NotifyObservers<T>(T message, object msg = null)
        {
            for (int i = 0; i < _observers.Count; i++)
            {
                _observers[i].Update(message, msg);
            }
        }
        public void RemoveObserver(IObserver o)
        {
            _observers.Remove(o);
        }

        #endregion
    }
}
