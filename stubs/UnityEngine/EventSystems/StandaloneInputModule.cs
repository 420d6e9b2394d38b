// Stand-in for the Unity engine's StandaloneInputModule: the input module of a scene's EventSystem.
// Each frame it reads the Input Manager's Horizontal and Vertical axes and Submit button and sends
// a move event (when an axis leaves rest) and a submit event to the selected object.
namespace UnityEngine.EventSystems
{
    /// <summary>Turns the keyboard's arrows and submit keys into UI move and submit events.</summary>
    public class StandaloneInputModule : BaseInputModule
    {
        Vector2 _previous;

        public override void Process()
        {
            var selected = eventSystem.currentSelectedGameObject;
            var axes = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
            var previous = _previous;
            _previous = axes;
            if (selected == null) return;
            if (Input.GetButtonDown("Submit"))
            {
                ExecuteEvents.Execute(selected, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
                return;
            }
            var move = MoveDirection.None;
            if (axes.x != 0f && previous.x == 0f) move = axes.x > 0f ? MoveDirection.Right : MoveDirection.Left;
            else if (axes.y != 0f && previous.y == 0f) move = axes.y > 0f ? MoveDirection.Up : MoveDirection.Down;
            if (move != MoveDirection.None)
                ExecuteEvents.Execute(selected, new AxisEventData(eventSystem) { moveDir = move }, ExecuteEvents.moveHandler);
        }
    }
}
