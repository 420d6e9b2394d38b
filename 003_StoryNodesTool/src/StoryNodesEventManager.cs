/*
 * A static registry maps event names to UnityEvents that carry a StoryNodesEvent, so nodes and
 * components can talk without holding references to each other. Every method calls Init first,
 * which creates the dictionary lazily on first use. StartListening creates an event the first time
 * a name is subscribed. StopListening and TriggerEvent do nothing for names that were never
 * registered.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

[System.Serializable]
public class MyCustomObjectEvent : UnityEvent<StoryNodesEvent>
{
}

[System.Serializable]
public class StoryNodesEvent
{
    /// <summary>
    /// Listeners compare this value to a node's operatorId to tell which node the event came from.
    /// </summary>
    public string sender;
    /// <summary>
    /// The payload type depends on the sending node: a StoryNodesTextInfo for text nodes and a
    /// List&lt;string&gt; for choice nodes.
    /// </summary>
    public object eventInfo;
    public bool executedOk;

    public StoryNodesEvent(string mySender, bool myExecutedOk, object myEventInfo)
    {
        sender = mySender;
        eventInfo = myEventInfo;
        executedOk = myExecutedOk;
    }
}


public static class StoryNodesEventManager
{
    private static Dictionary<string, MyCustomObjectEvent> eventDictionary;

    public static void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, MyCustomObjectEvent>();
        }
    }

    public static void StartListening(string eventName, UnityAction<StoryNodesEvent> listener)
    {
        Init();
        MyCustomObjectEvent thisEvent = null;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new MyCustomObjectEvent();
            thisEvent.AddListener(listener);
            eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction<StoryNodesEvent> listener)
    {
        Init();
        MyCustomObjectEvent thisEvent = null;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName, StoryNodesEvent myObject)
    {
        Init();
        MyCustomObjectEvent thisEvent = null;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            // Listeners run synchronously in the order they subscribed, before TriggerEvent
            // returns.
            thisEvent.Invoke(myObject);
        }
    }
}
