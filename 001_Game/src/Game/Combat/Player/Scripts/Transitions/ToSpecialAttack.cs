/*
 * Starts the special attack in the melee machine when its button is pressed and the charge is
 * full, choosing the air or ground version by whether the player is airborne.
 */
using Game.Combat.Common;
using Game.Player;
using UnityEngine;
using Game.Combat.Player.Scripts.Systems;
using Services.Audio;
using ElreZo.StateMachine;

namespace Game.Combat.Player.Scripts.Transitions
{
    /// <summary>
    /// Has no constructor; all three setters must be called before Check, which uses each field,
    /// and as a struct they only change the copy they are called on.
    /// </summary>
    public struct ToSpecialAttack
    {
        private InputWrapper _input;
        private PlayerSelector _selector;
        private SpecialAttackLevel _specialAttackLevel;

        public void SetInputWrapper(InputWrapper inputWrapper)
        {
            _input = inputWrapper;
        }

        public void SetSelector(PlayerSelector playerSelector)
        {
            _selector = playerSelector;
        }
        
        public void SetSpecialAttackLevel(SpecialAttackLevel specialAttackLevel)
        {
            _specialAttackLevel = specialAttackLevel; 
        }

        public bool Check()
        {
            if (!_input.handler.specialAttackIsPressedDown ||
                _selector.MeleeFsm.currentStateName == "SpecialAttack" ||
                _selector.MeleeFsm.currentStateName == "SpecialAttackAir")
            {
                return false;
            }

            // A press while not fully charged only plays the not-ready sound and triggers nothing.
            if (!_specialAttackLevel.IsFullyCharged)
            {
                AudioService.PlaySound("SFX_Special_attack_not_ready");
                return false;
            }

            string stateName = _selector.IsInAir
                ? "SpecialAttackAir"
                : "SpecialAttack";

            _selector.MeleeFsm.SetCurrentState(stateName);
            return true;
        }
    }
}
