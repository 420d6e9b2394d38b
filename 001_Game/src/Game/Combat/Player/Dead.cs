/*
 * Reports the player's death by posting Player_Dead to the event queue.
 */
using Game.Combat.Common.States;
using Outriders.Events;

namespace Game.Combat.Player
{
	public class Dead : Death {
		protected override void Notify()
		{
			EventQueue.instance.NotifyEvent("Player_Dead");
		}	
	}
}
