/*
 * Transition check: when the attack button is in the configured press phase, it moves the state
 * machine to the weapon attack state if a melee weapon is present, or to the static combo state
 * otherwise. Check returns true only when it switched.
 */
using Game.Combat.Player.States;
using ElreZo.StateMachine;

namespace Game.Combat.Player.Scripts.Transitions
{
    public struct ToStaticCombo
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

        public ToStaticCombo(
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
            _fsm.SetCurrentState(_selector.MeleeWeapon.IsPresent ? _weaponAttackState : _staticComboState, "NO_ANIMATION", true);
            return true;
        }

        /// <summary>
        /// Each press phase reads the matching attack flag on the handler; a value outside the enum
        /// gives false.
        /// </summary>
        private bool ButtonIsPressed => _pressType switch
        {
            PressType.Up => _input.handler.attackButtonIsPressedUp,
            PressType.Down => _input.handler.attackButtonIsPressedDown,
            PressType.Pressed => _input.handler.attackButtonIsPressed,
            _ => false
        };
    }
}
