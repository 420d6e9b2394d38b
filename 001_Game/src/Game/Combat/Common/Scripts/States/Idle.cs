/*
 * Random-length wait state that resets the sprite position on entry and turns the selector toward
 * the brain's target every frame.
 */
using Game.Combat.Common.States;
using Game.NonPlayableCharacters.Scripts.Combat;
using ElreZo.StateMachine;

namespace Game.Combat.Common.Scripts.States
{
    public class Idle : WaitRandomTimeAndChangeState, IConfigurable<INpcCombatBrain>
    {
        protected INpcCombatBrain mind;
        
        public void Configure(INpcCombatBrain mind)
        {
            this.mind = mind;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _selector.ResetSpritePosition();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // Requires a configured brain whose GetTarget() returns an object on every frame.
            Facing.To(_selector.Transform, mind.GetTarget().transform.position);
        }
    }
}
