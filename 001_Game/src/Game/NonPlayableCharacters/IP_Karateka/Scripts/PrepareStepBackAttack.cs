/*
 * Preparation state that pushes the karateka away from its facing direction on enter. Once
 * TimeSinceStarted reaches 2, it asks its brain for a decision with the subject "StepBackAttack"
 * on each update.
 */
using Game.Combat;
using Game.Combat.Common;
using ElreZo.StateMachine;
using UnityEngine;
using INpcCombatBrain = Game.NonPlayableCharacters.Scripts.Combat.INpcCombatBrain;

namespace Game.NonPlayableCharacters.IP_Karateka.Scripts
{
    public class PrepareStepBackAttack : State, IConfigurable<Selector>,
        IConfigurable<INpcCombatBrain>
    {
        private Selector _selector;
        private INpcCombatBrain _brain;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Example: a FacingDir of 1 adds a speed of (-3, 0), a push backwards.
            _selector.PhysicBody.AddSpeed(new Vector2(3 * -_selector.FacingDir, 0));
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (TimeSinceStarted < 2f)
            {
                return;
            }

            _brain.OnDecisionNeeded("StepBackAttack");
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }
    }
}
