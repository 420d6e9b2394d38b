/*
 * Melee-combat input handler that turns named actions from the shared input link into boolean
 * properties. Each property queries the link again on every read, so nothing is cached between
 * reads. While the handler is disabled, the base class swaps in the do-nothing link and every
 * property reads false. SetActiveState passes the CombatMelee category to the link to toggle this
 * action set.
 */
namespace Services.Input.Handlers
{
    public class Combat : BaseInputHandler
    {
        public const string CATEGORY = "CombatMelee";
        private const string PrimaryAttack = "MeleePrimaryAttack";
        private const string StrongAttack = "MeleeStrongAttack";
        private const string RunActionKey = "MeleeRun";
        private const string JumpActionKey = "MeleeJump";
        private const string GrabActionKey = "MeleeGrab";
        private const string ChangeCombatModeKey = "ChangeFightMode";
        private const string SpecialAttackKey = "MeleeSpecialAttack";
        private const string MoveToLeftKey = "MeleeMoveLeft";
        private const string MoveToRightKey  = "MeleeMoveRight";
        private const string MoveToUpKey     = "MeleeMoveUp";
        private const string MoveToDownKey   = "MeleeMoveDown";
        
        public bool runButtonIsPressed => InputLink.GetButton(RunActionKey);

        public bool attackButtonIsPressedDown => InputLink.GetButtonDown(PrimaryAttack);
        public bool attackButtonIsPressed => InputLink.GetButton(PrimaryAttack);

        public bool strongAttackIsPressed => InputLink.GetButton(StrongAttack);
        public bool strongAttackIsPressedDown => InputLink.GetButtonDown(StrongAttack);
        public bool strongAttackIsPressedUp => InputLink.GetButtonUp(StrongAttack);

        /// <summary>
        /// Reads the same action with the same call as attackButtonIsPressed, so the two always
        /// agree.
        /// </summary>
        public bool attackButtonIsHold => InputLink.GetButton(PrimaryAttack);

        public bool attackButtonIsPressedUp => InputLink.GetButtonUp(PrimaryAttack);
        
        public bool jumpButtonIsPressedDown => InputLink.GetButtonDown(JumpActionKey);

        public bool grabButtonIsPressedDown => InputLink.GetButtonDown(GrabActionKey);

        /// <summary>
        /// Reads the ChangeFightMode action.
        /// </summary>
        public bool usePistolButtonIsPressedDown => InputLink.GetButtonDown(ChangeCombatModeKey);
        
        public bool specialAttackIsPressedDown => InputLink.GetButtonDown(SpecialAttackKey);

        /// <summary>
        /// Each move direction is its own button action rather than an axis, read through
        /// GetButtonDown, GetButton or GetButtonUp.
        /// </summary>
        public bool isMoveLeftButtonDown => InputLink.GetButtonDown(MoveToLeftKey);
        public bool isMoveLeftButtonHeld => InputLink.GetButton(MoveToLeftKey);
        public bool isMoveLeftButtonUp   => InputLink.GetButtonUp(MoveToLeftKey);

        public bool isMoveRightButtonDown => InputLink.GetButtonDown(MoveToRightKey);
        public bool isMoveRightButtonHeld => InputLink.GetButton(MoveToRightKey);
        public bool isMoveRightButtonUp   => InputLink.GetButtonUp(MoveToRightKey);

        public bool isMoveUpButtonHeld => InputLink.GetButton(MoveToUpKey);
        public bool isMoveDownButtonHeld => InputLink.GetButton(MoveToDownKey);
        
        public bool isMoveUpButtonPressedDown =>   InputLink.GetButtonDown(MoveToUpKey);
        public bool isMoveDownButtonPressedDown => InputLink.GetButtonDown(MoveToDownKey);
        public bool isMoveUpButtonPressedUp =>   InputLink.GetButtonUp(MoveToUpKey);
        public bool isMoveDownButtonPressedUp => InputLink.GetButtonUp(MoveToDownKey);
        /// <summary>
        /// Sent with SetActiveState so the link knows which action set to switch.
        /// </summary>
        protected override string Category
        {
            get { return CATEGORY; }
        }

        public Combat(IInputLink inputLink) : base(inputLink)
        {
        }

        public void Enable()
        {
            // Only flips the flag read by InputLink. It does not call SetActiveState or change the
            // link's category.
            _enabled = true;
        }

        public void Disable()
        {
            _enabled = false;
        }
    }
}
