// Stand-in for the Unity engine's event handler interfaces: what a component implements to
// receive the event system's events.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the handler interfaces.</summary>
    public interface IEventSystemHandler { }

    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
