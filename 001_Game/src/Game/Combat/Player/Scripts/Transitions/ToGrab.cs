/*
 * Decides what a press of the grab button does in the melee machine: throw the held weapon, pick
 * up an object under the feet, or attempt a grab.
 */
using Game.Combat.Common;
using Game.Combat.Common.Scripts;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.Transitions
{
    public struct ToGrab
    {
        private InputWrapper _input;
        private StateMachine _fsm;
        private Selector _selector;

        public ToGrab(InputWrapper input, StateMachine fsm, Selector selector)
        {
            _input = input;
            _fsm = fsm;
            _selector = selector;
        }

        /// <summary>
        /// Returns true for any press of the grab button, whichever state it then enters; false
        /// means no press and no transition.
        /// </summary>
        public bool Check()
        {
            if (!_input.handler.grabButtonIsPressedDown)
            {
                return false;
            }
            
            if (!_selector.MeleeWeapon.IsPresent)
            {
                if (!CheckPickableObject())
                {
                    _fsm.SetCurrentState("GrabAttempt");
                }
            }
            else
            {
                _fsm.SetCurrentState("ThrowMeleeWeapon");
            }

            return true;
        }

        /// <summary>
        /// Casts the feet-sized box with zero distance at the player's position, so it only finds
        /// pickable-layer colliders already overlapping that box; a hit enters Picking with the
        /// collider's IPickableObject.
        /// </summary>
        private bool CheckPickableObject()
        {
            var feet = _selector.Feet;
            var hit = Physics2D.BoxCast(
                _selector.Position,
                feet.boxCollider.size,
                0f,
                Vector2.zero,
                0f,
                CombatLayers.PICKABLE_LAYER_MASK
            );
            
            if (!hit)
            {
                return false;
            }

            var pickableObject = hit.collider.GetComponent<IPickableObject>();
            _fsm.SetCurrentState("Picking", DataBundle.Create().PutObject(pickableObject));

            return true;
        }
    }
}
