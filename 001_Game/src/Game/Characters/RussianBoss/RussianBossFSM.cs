/*
 * A state machine for the boss character that switches between its Exploration and Combat states
 * by name. After initializing, it passes the IRussianBossEvents found on its parent down its own
 * hierarchy through ComponentInjector.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss {
	public class RussianBossFSM : StateMachineMB, IConfigurable<IRussianBossEvents> {
		/// <summary>
		/// Left empty; this object's dependency reaches the hierarchy through Initialize instead.
		/// </summary>
		public void Configure(IRussianBossEvents dependency) { }

		public override void Initialize(IState parent, Transform objectTr) {
			base.Initialize(parent, objectTr);
			ComponentInjector.ConfigureHierarchy(this, transform.parent.GetComponent<IRussianBossEvents>());
		}

		private static class States {
			public const string EXPLORATION = "Exploration";
			public const string COMBAT = "Combat";
		}

		public void GoToExploration() {
			SetCurrentState(States.EXPLORATION);
		}

		public void GoToCombat() { 
			SetCurrentState(States.COMBAT);
		}
	}
}
