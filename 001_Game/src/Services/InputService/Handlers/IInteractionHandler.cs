/*
 * Contract for basic interaction input: callers poll press and release of look at, talk to, touch
 * and close interaction, and Enable, Disable and SetActiveState switch the handler.
 */
namespace Services.InputService.Handlers
{
    public interface IInteractionHandler
    {
        void Enable();
        void Disable();
        
        bool lookAtPressedUp { get; }
        bool lookAtPressedDown { get; }
        bool talkToPressedUp { get; }
        bool talkToPressedDown { get; }
        bool touchPressedDown { get; }
        bool touchPressedUp { get; }
        bool closeInteractionPressedUp { get; }
        bool closeInteractionPressedDown { get; }

        void SetActiveState(bool state);
    }
}
