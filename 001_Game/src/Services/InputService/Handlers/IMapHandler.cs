/*
 * Contract for map input: use press and release, hide press, and four directional flags. Unlike
 * the other handlers, it offers only Enable and Disable, with no SetActiveState.
 */
namespace Services.InputService.Handlers
{
    public interface IMapHandler
    {
        void Enable();
        void Disable();
        
        bool useIsPressedDown { get; }
        bool useIsPressedUp { get; }
        bool hideIsPressedDown { get; }
        bool leftIsPressed { get; }
        bool rightIsPressed { get; }
        bool upIsPressed { get; }
        bool downIsPressed { get; }
    }
}
