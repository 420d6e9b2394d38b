/*
 * Gun-combat input handler that exposes the CombatGun actions as buttons and as GetAxi and
 * GetRawAxi values, read fresh from the shared link on each access. While the handler is disabled,
 * every button reads false and every axis reads 0, because the base class substitutes the
 * do-nothing link.
 */
namespace Services.Input.Handlers
{
    public class GunFight : BaseInputHandler
    {
        public const string CATEGORY = "CombatGun";

        private const string HorizontalAxiActionKey = "CombatGun_HorizontalMovement";
        private const string VerticalAxiActionKey = "CombatGun_VerticalMovement";

        private const string ShotActionKey = "CombatGun_Shot";
        private const string DashActionKey = "CombatGun_Dash";
        private const string ChangeCombatModeKey = "CombatGun_ChangeFightMode";
        
        public bool shotButtonIsPressedDown => InputLink.GetButtonDown(ShotActionKey);

        public bool dashButtonIsPressed => InputLink.GetButton(DashActionKey);
        public bool dashButtonIsPressedDown => InputLink.GetButtonDown(DashActionKey);

        public bool usePistolButtonIsHold => InputLink.GetButton(ChangeCombatModeKey);
        /// <summary>
        /// Both this and usePistolButtonIsHold read the change-fight-mode action.
        /// </summary>
        public bool usePistolButtonIsPressedDown => InputLink.GetButtonDown(ChangeCombatModeKey);
        public float GetHorizontalAxi => InputLink.GetAxi(HorizontalAxiActionKey);
        public float GetHorizontalRawAxi => InputLink.GetRawAxi(HorizontalAxiActionKey);

        public float GetVerticalAxi => InputLink.GetAxi(VerticalAxiActionKey);
        public float GetVerticalAxiRaw => InputLink.GetRawAxi(VerticalAxiActionKey);

        protected override string Category
        {
            get { return CATEGORY; }
        }
        public GunFight(IInputLink inputLink) : base(inputLink)
        {
        }

        public void Enable()
        {
            // Toggles only this handler's flag, and InputService.Enable and Disable never touch
            // it.
            _enabled = true;
        }

        public void Disable()
        {
            _enabled = false;
        }
    }
}
