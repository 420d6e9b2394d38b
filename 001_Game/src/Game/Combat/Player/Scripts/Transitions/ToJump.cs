/*
 * Turns a jump button press into a switch to the named jump state of the given machine, and
 * reports whether it did.
 */
using Game.Combat.Common;
using ElreZo.StateMachine;

namespace Game.Combat.Player.Scripts.Transitions
{
    public struct ToJump
    {
        private readonly InputWrapper _input;
        private readonly StateMachine _fsm;
        private readonly string _jumpStateName;

        public ToJump(InputWrapper input, StateMachine fsm, string jumpStateName)
        {
            _input = input;
            _fsm = fsm;
            _jumpStateName = jumpStateName;
        }
        
        /// <summary>
        /// Returns false and leaves the machine alone unless jumpButtonIsPressedDown is set.
        /// </summary>
        public bool Check()
        {
            if (!_input.handler.jumpButtonIsPressedDown)
            {
                return false;
            }
            
            _fsm.SetCurrentState(_jumpStateName, "NO_ANIMATION", true);
            return true;
        }
    }
}
