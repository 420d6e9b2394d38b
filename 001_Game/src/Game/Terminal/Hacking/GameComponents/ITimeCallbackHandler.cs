/*
 * Receives the notice that the hacking timer has finished.
 */
namespace Game.Terminal.Hacking.GameComponents
{
    public interface ITimeCallbackHandler
    {
        void OnTimeFinished();
    }
}
