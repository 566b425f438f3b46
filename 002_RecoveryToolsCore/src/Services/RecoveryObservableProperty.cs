/*
 * Calls UpdateProperty on each registered observer in registration order. An observer added twice
 * is called twice, and Remove drops only its first occurrence.
 */
using RecoveryTools.Abstractions.Core;

namespace RecoveryTools.Core.Services
{

    public class RecoveryObservableProperty : IObservableProperty
    {
        #region IObserverProperty
        private List<IObserverProperty> _observersProperty { get; } = [];
        public void NotifyObserversProperty()
        {
            for (int i = 0; i < _observersProperty.Count; i++)
            {
                _observersProperty[i].UpdateProperty();
            }
        }
        public void AddObserverProperty(IObserverProperty e)
        {
            _observersProperty.Add(e);
        }

        public void RemoveObserverProperty(IObserverProperty e)
        {
            _observersProperty.Remove(e);
        }

        #endregion
    }
}
