/*
 * Spawn variant with no entrance movement: entering it at once asks the injected combat brain for
 * a decision, passing "ImmediateSpawn" as the topic.
 */
using ElreZo.StateMachine;
using Game.Combat.Common;
using Game.NonPlayableCharacters.Scripts.Combat;
using UnityEngine;

namespace Game.NonPlayableCharacters.Spawning
{
    public class ImmediateSpawn : State, IConfigurable<INpcCombatBrain>
    {
        private INpcCombatBrain _brain;

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        /// <summary>
        /// Configure must have run before this state is entered, since _brain is used directly.
        /// </summary>
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _brain.OnDecisionNeeded("ImmediateSpawn");
        }
    }
}
