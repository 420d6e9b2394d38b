/*
 * Default room behaviour: it ignores every room event and always lets combat start and the room be
 * marked completed.
 */
namespace Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours
{
	public class NullRoomBehaviour : IRoomCustomBehaviour
	{
		public void OnEnteredInRoom(Door usingDoor) {}

		public void OnLeftRoom(Door usingDoor) {}

		public void OnBackFromTerminal() {}

		public bool ShouldCombatBeStarted(Door usingDoor) { return true; }

		public bool ShouldMarkAsCompleted() { return true; }

		public void OnCombatStarted() {}

		public void OnCombatFinished() {}
	}
}
