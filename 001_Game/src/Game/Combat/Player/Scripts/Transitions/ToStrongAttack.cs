/*
 * Transition check: when the strong attack button is in the configured press phase, it moves the
 * state machine to the weapon attack state if a melee weapon is present, or to the state passed as
 * staticComboState otherwise. Check returns true only when it switched.
 */
using ElreZo.StateMachine;

namespace Game.Combat.Player.Scripts.Transitions
{
    public struct ToStrongAttack
    {
        public enum PressType
        {
            Up,
            Down,
            Pressed
        }

        private readonly InputWrapper _input;
        private readonly StateMachine _fsm;
        private readonly string _staticComboState;
        private readonly string _weaponAttackState;
        private readonly PressType _pressType;
        private readonly Selector _selector;

        public ToStrongAttack(
            StateMachine fsm,
            InputWrapper input,
            Selector selector,
            string staticComboState,
            string attackWithMeleeWeaponState,
            PressType pressType)
        {
            _input = input;
            _fsm = fsm;
            _staticComboState = staticComboState;
            _weaponAttackState = attackWithMeleeWeaponState;
            _pressType = pressType;
            _selector = selector;
        }

        public bool Check()
        {
            if (!ButtonIsPressed) return false;
            // "NO_ANIMATION" and true are passed through to SetCurrentState as given.
            _fsm.SetCurrentState(_selector.MeleeWeapon.IsPresent ? _weaponAttackState : _staticComboState,  "NO_ANIMATION", true);
            return true;
        }

        /// <summary>
        /// Each press phase reads the matching strong attack flag on the handler; a value outside
        /// the enum gives false.
        /// </summary>
        private bool ButtonIsPressed => _pressType switch
        {
            PressType.Up => _input.handler.strongAttackIsPressedUp,
            PressType.Down => _input.handler.strongAttackIsPressedDown,
            PressType.Pressed => _input.handler.strongAttackIsPressed,
            _ => false
        };
    }
}
