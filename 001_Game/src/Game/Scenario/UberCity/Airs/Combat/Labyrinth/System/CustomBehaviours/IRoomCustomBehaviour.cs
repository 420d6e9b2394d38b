/*
 * Hooks for each labyrinth room: entering and leaving through a door, returning from a terminal,
 * deciding whether combat starts or the room completes, and combat start and finish.
 */
namespace Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours
{
    public interface IRoomCustomBehaviour
    {
        void OnEnteredInRoom(Door usingDoor);

        void OnLeftRoom(Door usingDoor);

        void OnBackFromTerminal();

        bool ShouldCombatBeStarted(Door usingDoor);

        bool ShouldMarkAsCompleted();

        void OnCombatStarted();

        void OnCombatFinished();
    }
}
