/*
 * Opens the assigned Door as soon as an interaction starts, then ends the interaction at once.
 */
namespace Game.Scenario.UberCity.Airs.Combat.Labyrinth.System
{
    public class DoorInteractiveElement : InteractiveElement
    {
        public Door door;

        public override void StartInteractWith()
        {
            door.OnUsed();
            SetInteracting(false);
        }
    }
}
