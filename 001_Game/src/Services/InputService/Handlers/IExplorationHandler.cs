/*
 * Contract for exploration input: besides Enable, Disable and SetActiveState, callers poll the run
 * button, press and release of the interaction and inventory buttons, both movement axes in normal
 * and raw form, and whether the player is moving.
 */
namespace Services.InputService.Handlers
{
    public interface IExplorationHandler
    {
        void Enable();
        void Disable();
        
        bool runButtonIsPressed { get; }
        bool openInterationIsPressedUp { get; }
        bool openInterationIsPressedDown { get; }
        bool openInventoryIsPressedUp { get; }
        bool openInventoryIsPressedDown { get; }
        float GetHorizontalAxi { get; }
        float GetHorizontalRawAxi { get; }
        float GetVerticalAxi { get; }
        float GetVerticalAxiRaw { get; }
        bool IsMoving { get; }
        
        void SetActiveState(bool state);
    }
}
