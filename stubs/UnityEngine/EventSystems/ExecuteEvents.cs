// Stand-in for the Unity engine's ExecuteEvents: sends an event to the handlers on an object.
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>Calls an event on every active and enabled component of an object that handles it.</summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISelectHandler> selectHandler { get { return (h, e) => h.OnSelect(e); } }
        public static EventFunction<IDeselectHandler> deselectHandler { get { return (h, e) => h.OnDeselect(e); } }
        public static EventFunction<ISubmitHandler> submitHandler { get { return (h, e) => h.OnSubmit(e); } }
        public static EventFunction<IMoveHandler> moveHandler { get { return (h, e) => h.OnMove((AxisEventData)e); } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, e) => h.OnPointerClick((PointerEventData)e); } }

        /// <summary>Returns whether any component handled the event.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            var handlers = target.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).ToArray();
            foreach (var h in handlers) functor((T)(object)h, eventData);
            return handlers.Length > 0;
        }
    }
}
