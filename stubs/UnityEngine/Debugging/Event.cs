// Stand-in for the Unity engine's Event: the immediate-mode GUI event being handled. There is no
// GUI pass here, so, as outside OnGUI in the engine, there is no current event.
namespace UnityEngine
{
    /// <summary>A GUI event.</summary>
    public class Event
    {
        public static Event current { get; }
        public EventType type { get; set; }
    }

    public enum EventType { Repaint = 7 }
}
