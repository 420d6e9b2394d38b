/*
 * A tutorial step that completes by itself once TimeSinceStarted reaches stepTime (4 by default),
 * with no player action needed.
 */
using UnityEngine;

namespace Game.CombatTutorial.States
{
	public class ShowTextStep : TutorialStep
	{
		public float stepTime = 4f;

		public override void PerformUpdate()
		{
			base.PerformUpdate();
			if (TimeSinceStarted < stepTime)
			{
				return;
			}

			AllActionsCompleted();
		}
	}
}
