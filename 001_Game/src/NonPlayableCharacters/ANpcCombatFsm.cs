/*
 * A melee NPC combat FSM that builds a Brain during Initialize from the parent Seeker, a child
 * TargetDetector and the inherited _selector. It injects all three into the hierarchy and ticks
 * the brain after each base update.
 */
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat;
using UnityEngine;
using Game.Combat.Enemy.Melee;

namespace NonPlayableCharacters
{
	namespace Combat
	{
		public class ANpcCombatFsm : NpcCombatFSM
		{
			private Brain brain;

			/// <summary>
			/// Reads the type from the parent FSM cast to BW_BullyFSM.
			/// </summary>
			public BW_Bully.BW_BullyFSM.Type Type => ((BW_Bully.BW_BullyFSM) ParentFSM).type;

			public override void Initialize(ElreZo.StateMachine.IState parent, Transform objectTr)
			{
				base.Initialize(parent, objectTr);
	
				var seeker = GetComponentInParent<Pathfinding.Seeker>();
				var targetDetector = GetComponentInChildren<Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector>();

				brain = new Brain(this, targetDetector, _selector);

				ComponentInjector.ConfigureHierarchy<Selector, Brain, Pathfinding.Seeker>(
					this,
					_selector,
					brain, seeker);
			}

			public override void PerformUpdate()
			{
				base.PerformUpdate();
				brain.Update();
			}

			
			private void OnDrawGizmos()
			{
				base.OnDrawGizmos();
				// Brain gizmos are drawn only in debug mode, and not at all before Initialize has
				// built the brain.
				if(debugMode)
					brain?.DrawGizmosSelected();
			}
	   }
	}
}
