using Services.Input.Handlers;
using UnityEngine;

namespace Game.Combat.Player
{
    /// Base class for input management in Melee and GunFight FSMs
    public class CombatInputWrapper
    {
    }

    public class InputWrapper : CombatInputWrapper
    {
        public readonly global::Services.Input.Handlers.Combat handler;

        public InputWrapper(global::Services.Input.Handlers.Combat inputHandler)
        {
            handler = inputHandler;
        }

        public bool IsMoving => IsMovingX || IsMovingY;

        public bool IsJumping => handler.jumpButtonIsPressedDown;

        /// <summary>
        /// When left and right are both held, IsMovingX is still true.
        /// </summary>
        public bool IsMovingX => handler.isMoveLeftButtonHeld || handler.isMoveRightButtonHeld;

        public bool IsMovingY => handler.isMoveDownButtonHeld || handler.isMoveUpButtonHeld;

        /// <summary>
        /// Returns one when moving to the right side of the screen, and negative one
        /// when moving to the left side of the screen
        /// </summary>
        public int HorizontalMovementDirection => IsMovingX ? (handler.isMoveRightButtonHeld ? 1 : -1) : 0;
        
        /// <summary>
        /// Up wins when both are held, which gives 1.
        /// </summary>
        public int VerticalMovementDirection => IsMovingY ? (handler.isMoveUpButtonHeld ? 1 : -1) : 0;
    }

    public class InputWrapperForGunFight : CombatInputWrapper
    {
        public readonly GunFight handler;
        public InputWrapperForGunFight(GunFight inputHandler)
        {
            handler = inputHandler;
        }
        
        public bool IsMoving => IsMovingX || IsMovingY;
        
        /// <summary>
        /// Any nonzero raw axis value counts as moving.
        /// </summary>
        public bool IsMovingX =>  Mathf.Abs(handler.GetHorizontalRawAxi) > 0;
        
        public bool IsMovingY => Mathf.Abs(handler.GetVerticalAxiRaw) > 0;
    }
}
