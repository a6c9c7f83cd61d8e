using System;

namespace Brarorix.Concept.Common
{
    /// <summary>
    /// An event hub that others can subscribe to and unsubscribe from, per event type and
    /// listener lifetime.
    /// </summary>
    public interface IEventController<T> where T : BaseEvent
    {
        void AddListener(T baseEvent, Action<T> action, EventContextType eventContextType = EventContextType.Scene);
        void RemoveListener(T baseEvent, Action<T> action, EventContextType eventContextType = EventContextType.Scene);
    }
}
