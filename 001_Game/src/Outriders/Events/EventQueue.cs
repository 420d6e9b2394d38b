/*
 * Provides a global publish/subscribe bus keyed by event name. The static instance getter finds or
 * creates one EventQueue, initialises it and keeps it across scene loads; listeners are stored as
 * one multicast delegate per key and are all dropped whenever a scene unloads. NotifyEvent calls
 * listeners immediately, while NotifyEventAsync queues events that Update hands to NotifyEvent one
 * per frame. Delivered keys go into a 100-slot EventRegistry that IsEventAlreadyNotified searches,
 * and on application quit the instance is replaced by NullEventQueue, whose methods do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Outriders.Events
{
    using UnityEngine;

    /// <summary>
    /// The typed getters unbox data, so GetFloatData and GetIntData need a boxed value of exactly
    /// that type, while GetStringData works on any non-null payload.
    /// </summary>
    public struct Event
    {
        public string key;
        public object data;
        public object source;

        public Event(string key, object data)
        {
            this.key = key;
            this.data = data;
            this.source = null;
        }

        public Event(string key, object data, object source)
        {
            this.key = key;
            this.data = data;
            this.source = source;
        }

        public float GetFloatData() { return (float)data; }
        public int GetIntData() { return (int)data; }
        public string GetStringData() { return data.ToString(); }
    }

    /// <summary>
    /// Propagate an event from one element to the rest.
    /// There are two main functions. One is AddListener, and another is NotifyEvent.
    /// AddListener registers a callback for an event key, and NotifyEvent calls the callbacks registered for the key of the given Event.
    /// </summary>
    public class EventQueue : MonoBehaviour, IEventQueue
    {
        /// <summary>
        /// Delegate called when the event has been notified
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public delegate void OnMessageReceived(Event eventData);
        static IEventQueue eventQueue;

        public static IEventQueue instance
        {
            get
            {
                // An EventQueue already in the scene is preferred, otherwise one is created on a
                // new GameObject; Init runs in both cases.
                if (eventQueue == null)
                {
                    eventQueue = FindObjectOfType(typeof(EventQueue)) as EventQueue;

                    if (eventQueue == null)
                    {
                        Debug.LogWarning("There needs to be one active EventQueue script on a GameObject in your" +
                                         " scene. Creating one...");
                        var eventQueueGo = new GameObject("EventQueue");
                        eventQueue = eventQueueGo.AddComponent<EventQueue>();
                    }

                    eventQueue.Init();
                }

                return eventQueue;
            }
        }

        private void OnApplicationGoingToQuit()
        {
            Debug.Log("<color=blue>[EVENT_QUEUE]</color> Running on application quit, setting null object as instance and removing listeners");
            // From here on instance returns the NullEventQueue, so later subscriptions and
            // notifications made through instance do nothing.
            eventQueue = new NullEventQueue();
            RemoveAllListeners();
        }

        readonly EventRegistry _eventRegistry = new EventRegistry(100);
        readonly Queue<Event> _asyncEvents = new Queue<Event>(50);
        private Dictionary<string, OnMessageReceived> eventDictionary;


        public void Init()
        {
            // The dictionary doubles as the initialised flag, so a second call does not subscribe
            // the scene and quit handlers twice.
            if (eventDictionary != null)
                return;

            eventDictionary = new Dictionary<string, OnMessageReceived>();

            SceneManager.sceneUnloaded += OnSceneUnLoaded; // Add scene unloaded event
            GeneralSettings.playingPlatform.AddApplicationQuitListener(OnApplicationGoingToQuit);
            DontDestroyOnLoad(gameObject);
        }

        void OnDestroy()
        {
            SceneManager.sceneUnloaded -= OnSceneUnLoaded; // Remove scene unloaded event
        }

        /// <summary>
        /// Function that adds a listener to an event
        /// </summary>
        /// <param name="eventKey">Name of the event about to be propagated from</param>
        /// <param name="callback">function to be called when the event has been propagated</param>
        public void AddListener(string eventKey, OnMessageReceived callback, bool unregisterFirst = false)
        {
            // Removing first keeps a callback from being registered twice when AddListener is
            // called repeatedly with the same pair.
            if (unregisterFirst)
                RemoveListener(eventKey, callback);

            if (!eventDictionary.ContainsKey(eventKey))
                eventDictionary.Add(eventKey, null);

            eventDictionary[eventKey] += callback;
        }

        /// <summary>
        /// Function that removes a listener to an event
        /// </summary>
        /// <param name="eventKey">Name of the event</param>
        /// <param name="callback">function that was registered for the event</param>
        public void RemoveListener(string eventKey, OnMessageReceived callback)
        {
            // Subtracting the last callback leaves the key mapped to null; NotifyEvent then logs
            // that case and still records the key.
            if (eventDictionary.ContainsKey(eventKey))
                eventDictionary[eventKey] -= callback;
        }

        public void NotifyEvent(string eventName, object data = null)
        {
            var eventData = new Event(eventName, data);
            // Goes through the static instance rather than this object, so after quit the
            // NullEventQueue swallows the call.
            instance.NotifyEvent(eventData);
        }

        /// <summary>
        /// Function that propagates the event passed in as input to its listeners
        /// </summary>
        /// <param name="eventData">Data transported by the event</param>
        public void NotifyEvent(Event eventData)
        {
            if (eventDictionary.TryGetValue(eventData.key, out OnMessageReceived onMessage))
            {
                if (onMessage == null)
                {
                    Debug.Log("NULL onMessage => KEY: " + eventData.key + " METHOD: " + onMessage);
                }
                onMessage?.Invoke(eventData);
                // Only keys that have a dictionary entry are recorded, so a notification nobody
                // ever subscribed to is not remembered.
                _eventRegistry.Register(eventData.key);
            }
        }

        public void NotifyEventAsync(string eventName, object data = null)
        {
            NotifyEventAsync(new Event(eventName, data));
        }
        
        public void NotifyEventAsync(Event eventData)
        {
            _asyncEvents.Enqueue(eventData);
        }

        public bool IsEventAlreadyNotified(string eventName)
        {
            return _eventRegistry.Contains(eventName);
        }

        void OnSceneUnLoaded(Scene scene)
        {
            // Every scene unload drops all listeners and the notification history, so listeners
            // must register again for the new scene.
            RemoveAllListeners();
        }

        void RemoveAllListeners()
        {
            eventDictionary.Clear();
            _eventRegistry.Clear();
        }

        void Update()
        {
            // Delivers at most one queued event per frame: with three queued, the last is
            // delivered on the third Update.
            if (_asyncEvents.Count==0)
                return;
            var eventData = _asyncEvents.Dequeue();
            NotifyEvent(eventData);
        }
    }
    /// <summary>
    /// Fixed-size ring buffer of recent event names; once full, each Register overwrites the oldest
    /// slot.
    /// </summary>
    public class EventRegistry
    {
        int _index;
        readonly string[] _eventList;
        public EventRegistry(int registerLength)
        {
            _index = 0;
            _eventList = new string[registerLength];
        }

        internal void Register(string eventName)
        {
            _eventList[_index] = eventName;
            // Wraps to 0 after the last slot: with 100 slots the 101st name overwrites the first,
            // which Contains then no longer finds unless that name was registered again later.
            _index = _index == _eventList.Length - 1 ? 0 : _index + 1;
        }

        internal bool Contains (string eventName)
        {
            // Scans every slot however many are filled; slots never written or cleared hold null.
            for (var index = _eventList.Length - 1; index >= 0; index--)
            {
                if (_eventList[index] == eventName)
                    return true;
            }
            return false;
        }

        internal void Clear()
        {
            _index = 0;
            Array.Clear(_eventList, 0, _eventList.Length);
        }
    }
    public class NullEventQueue : IEventQueue
    {
        public void Init()
        {
        }

        public void AddListener(string eventKey, EventQueue.OnMessageReceived callback, bool unregisterFirst = false)
        {
        }

        public void RemoveListener(string eventKey, EventQueue.OnMessageReceived callback)
        {
        }

        public void NotifyEvent(string eventName, object data = null)
        {
        }

        public void NotifyEvent(Event eventData)
        {
        }

        public void NotifyEventAsync(string eventName, object data = null)
        {
        }

        public void NotifyEventAsync(Event eventData)
        {
        }

        public bool IsEventAlreadyNotified(string eventName)
        {
            return false;
        }
    }
}
