/*
 * Holds a single callback that is invoked when a dash has finished.
 */
namespace Game.Combat.Player.States
{
    public interface IDashListener
    {
        void OnDashFinished();
    }
}
