/*
 * Transition check that moves the state machine to the named walk state whenever the input wrapper
 * reports movement, returning true only when it switched.
 */
using ElreZo.StateMachine;

namespace Game.Combat.Player.Scripts.Transitions
{
    public struct ToWalk
    {
        private readonly InputWrapper _input;
        private readonly StateMachine _fsm;
        private readonly string _walkStateName;

        public ToWalk(InputWrapper input, StateMachine fsm, string walkStateName)
        {
            _input = input;
            _fsm = fsm;
            _walkStateName = walkStateName;
        }

        public bool Check()
        {
            if (!_input.IsMoving) return false;
            _fsm.SetCurrentState(_walkStateName);
            return true;
        }
    }
}
