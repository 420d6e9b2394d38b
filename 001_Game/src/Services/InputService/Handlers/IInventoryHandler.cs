/*
 * Contract for inventory input: callers poll presses of use, combine and cancel, and switch the
 * handler with Enable, Disable or SetActiveState.
 */
namespace Services.InputService.Handlers
{
    public interface IInventoryHandler
    {
        void Enable();
        void Disable();
        
        bool useIsPressedDown { get; }
        bool combineIsPressedDown { get; }
        bool cancelIsPressedDown { get; }
        
        void SetActiveState(bool state);
    }
}
