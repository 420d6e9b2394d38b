/*
 * Polls a request delegate and, when it returns true, switches the combat state machine taken from
 * the selector to a fixed destination state.
 */
using System;
using ElreZo.StateMachine;

namespace Game.Combat.Player.Helpers
{
    public struct ChangeCombatMode
    {
        private readonly StateMachineMB _stateMachine;
        private readonly string _destinationState;
        private readonly Func<bool> _changeModeRequested;
        
        public ChangeCombatMode(Selector selector, Func<bool> changeRequested, string destinationState)
        {
            _stateMachine = selector.CombatStateMachine;
            _destinationState = destinationState;
            _changeModeRequested = changeRequested;
        }

        /// <summary>
        /// Returns true only after switching, so a caller can stop checking further transitions.
        /// </summary>
        public bool Check()
        {
            if (!_changeModeRequested())
            {
                return false;
            }

            _stateMachine.SetCurrentState(_destinationState);
            return true;
        }
    }
}
