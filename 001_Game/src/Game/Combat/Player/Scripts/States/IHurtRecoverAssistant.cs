/*
 * Handles a recover request from a hurt state and answers it with a bool.
 */
namespace Game.Combat.Player.Scripts.States
{
    public interface IHurtRecoverAssistant
    {
        bool OnRecoverRequest();
    }
}
