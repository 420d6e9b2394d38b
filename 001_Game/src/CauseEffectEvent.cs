/*
 * A name-keyed event bus built on UnityEvent. A static dictionary maps each event name to one
 * MyObjectEvent holding all its listeners. StartListening creates the dictionary lazily and
 * creates an entry on the first listener for a name. TriggerEvent invokes every listener for that
 * name with a CustomEvent carrying the sender and an optional payload. StopListening and
 * TriggerEvent read the dictionary without calling Init, so Init or StartListening must have run
 * before them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Unity Event class for handling custom events
/// </summary>
[System.Serializable]
public class MyObjectEvent : UnityEvent<CustomEvent> { }

/// <summary>
/// Our custom event system and helpers, feed it what information you want
/// </summary>
[System.Serializable]
public class CustomEvent
{
    public GameObject sender;
    /// <summary>
    /// Optional payload; CauseAndEffect sends null here.
    /// </summary>
    public object eventInfo;

    public CustomEvent(GameObject mySender, object myEventInfo)
    {
        sender = mySender;
        eventInfo = myEventInfo;
    }
}

public static class CauseEffectEventManager
{
    private static Dictionary<string, MyObjectEvent> eventDictionary;

    public static void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, MyObjectEvent>();
        }
    }

    public static void StartListening(string eventName, UnityAction<CustomEvent> listener)
    {
        Init();
       
        MyObjectEvent thisEvent = null;
        // Further listeners for an existing name are added to the same UnityEvent and all receive
        // each trigger.
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new MyObjectEvent();
            thisEvent.AddListener(listener);
            eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction<CustomEvent> listener)
    {       
        MyObjectEvent thisEvent = null;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName, CustomEvent myObject)
    {
        MyObjectEvent thisEvent = null;
        // Triggering a name nobody listens to does nothing and raises no error.
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke(myObject);
        }
    }
}
