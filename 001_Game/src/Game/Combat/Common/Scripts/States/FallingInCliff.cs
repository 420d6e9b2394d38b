/*
 * NPC state for falling off a cliff. The entry bundle must carry the cliff's Collider2D, which
 * decides whether the character is sent to the back. The FallingInCliffBehaviour created on entry
 * runs the fall through this state's update, fixed update and exit. When the fall finishes, the
 * character is killed through its parent state machine.
 */
using Game.Combat.Common.Extensions.State;
using Game.Combat.Common.Scripts.Behaviours;
using ElreZo.StateMachine;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Combat.Common.Scripts.States
{
    public class FallingInCliff : State, IConfigurable<Selector>
    {
        private Selector _selector;

        private FallingInCliffBehaviour _fallingInCliff;

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            var cliffCollider = bundle.GetObject() as Collider2D;
            bool needsBack = CliffOverlapChecker.NeedsToSendToBack(cliffCollider);
            _fallingInCliff = new FallingInCliffBehaviour(_selector, needsBack, OnFinished);
            _fallingInCliff.PerformEnter();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _fallingInCliff.PerformUpdate();
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _fallingInCliff.PerformFixedUpdate();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _fallingInCliff.PerformExit();
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        /// <summary>
        /// The parent state machine must be an NpcCombatFSM; any other type makes the cast throw.
        /// </summary>
        private void OnFinished()
        {
            ((global::NonPlayableCharacters.Combat.NpcCombatFSM)ParentStateMachineMb).InstantKill();
        }
    }
}
