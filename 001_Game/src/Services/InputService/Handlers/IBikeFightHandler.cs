/*
 * Contract for bike combat input: Enable, Disable and SetActiveState switch the handler, and
 * callers poll the run button, release of either shoot button, and each axis in normal and raw
 * form.
 */
namespace Services.InputService.Handlers
{
    public interface IBikeFightHandler
    {
        void Enable();
        void Disable();
        
        bool runButtonIsPressed { get; }
        bool shootRightIsPressedUp { get; }
        bool shootLeftIsPressedUp { get; }
        float GetHorizontalAxi { get; }
        float GetHorizontalRawAxi { get; }
        float GetVerticalAxi { get; }
        float GetVerticalAxiRaw { get; }
        
        void SetActiveState(bool state);
    }
}
