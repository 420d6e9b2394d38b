/*
 * Spawn variant that hands the NPC straight to its combat state machine in target-seeking mode,
 * using the parent SpawningState's floatValue as the detection radius.
 */
using ElreZo.StateMachine;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts.States;
using Game.NonPlayableCharacters.VikingBoss;
using UnityEngine;

namespace Game.NonPlayableCharacters.Spawning
{
    public class ImmediateSpawnWaitForNearEnemy : State, IConfigurable<Selector>, IConfigurable<SpawningState>
    {
        private Selector _selector;
        private SpawningState _spawningState;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(SpawningState dependency)
        {
            _spawningState = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // The radius is written before the switch, so the seeking state already holds the new
            // value when it becomes current.
            _selector.CombatStateMachine.GetState<SeekingTargetRadius>("SeekingTargetInRadius").detectionRadius = _spawningState.floatValue;
            _selector.CombatStateMachine.SetCurrentState("SeekingTargetInRadius");
        }
    }
}
