// Stand-in for the Unity engine's event data: what the event system hands to the handlers it
// calls (the system, the move direction, the pointer button).
namespace UnityEngine.EventSystems
{
    /// <summary>The data of a UI event: the event system that sends it.</summary>
    public class BaseEventData
    {
        readonly EventSystem _eventSystem;

        public BaseEventData(EventSystem eventSystem) { _eventSystem = eventSystem; }

        /// <summary>Setting it selects that object in the sending event system.</summary>
        public GameObject selectedObject
        {
            get { return _eventSystem.currentSelectedGameObject; }
            set { _eventSystem.SetSelectedGameObject(value, this); }
        }
    }

    /// <summary>The data of a move event: the direction navigated.</summary>
    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }

        public MoveDirection moveDir { get; set; }
    }

    /// <summary>The data of a pointer event: the button pressed.</summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; }
    }

    public enum MoveDirection { Left, Up, Right, Down, None }
}
