/*
 * Adds player input to the shared attacking state. When no combo attack is running, it turns the
 * character toward horizontal movement if flipping is allowed and starts the next combo attack on
 * an attack press. Configure stores the input and passes it down the child state hierarchy.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States
{
    public class Attacking : Common.States.Attacking, IConfigurable<InputWrapper>
    {
        public bool AllowFlipX = true;

        protected InputWrapper _input;

        public void Configure(InputWrapper inputHandler)
        {
            _input = inputHandler;
            this.ConfigureHierarchy(inputHandler);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            
            // Input is ignored until Configure has run and while an attack is in progress, so the
            // character cannot turn or queue attacks mid-swing.
            if (_input == null || _combo.IsAttacking)
                return;

            if (AllowFlipX && _input.IsMovingX)
            {
                Facing.ToDirection(_objectTr, _input.HorizontalMovementDirection);
            }

            if (_input.handler.attackButtonIsPressed)
            {
                _combo.TriggerAttack();
            }
        }
    }
}
