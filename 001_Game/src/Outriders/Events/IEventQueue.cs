/*
 * String-keyed event bus. Listeners subscribe per key and can have an existing registration
 * removed first. Events go out with optional data, by name or as an Event object, in plain or
 * Async variants, and the bus can be asked whether an event was already notified.
 */
namespace Outriders.Events
{
    public interface IEventQueue
    {
        void Init();

        void AddListener(string eventKey, EventQueue.OnMessageReceived callback, bool unregisterFirst = false);

        void RemoveListener(string eventKey, EventQueue.OnMessageReceived callback);

        void NotifyEvent(string eventName, object data = null);

        void NotifyEvent(Event eventData);

        void NotifyEventAsync(string eventName, object data = null);

        void NotifyEventAsync(Event eventData);

        bool IsEventAlreadyNotified(string eventName);
    }
}
