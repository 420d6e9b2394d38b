/*
 * Holds a single callback for when the character has finished getting up.
 */
namespace Game.Combat.Player.States
{
    public interface IGetUpAssistant
    {
        void OnGotUp();
    }
}
