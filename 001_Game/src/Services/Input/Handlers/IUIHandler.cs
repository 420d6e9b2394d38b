/*
 * UI input read through properties: pause, submit, cancel and the four directions each have Down,
 * Up or held forms. It also offers any-button and axis-movement checks, enable and disable, and a
 * connection test.
 */
namespace Services.Input.Handlers
{
    public interface IUIHandler
    {
        void Enable();
        void Disable();
        
        bool pauseIsPressedDown { get; }
        
        bool submitIsPressedDown { get; }
        
        bool submitIsPressedUp { get; }
        
        bool cancelIsPressedDown { get; }
        
        bool cancelIsPressedUp { get; }

        bool rightIsPressedDown { get; }

        bool leftIsPressedDown { get; }

        bool leftIsPressed { get; }

        bool rightIsPressed { get; }

        bool upIsPressedDown { get; }

        bool upIsPressed { get; }

        bool downIsPressedDown { get; }

        bool downIsPressed { get; }

        bool anyButtonDown { get; }

        bool isSomeAxiMoving { get; }

        bool IsConnected();
    }
}
