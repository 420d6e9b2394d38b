/*
 * Exposes the bike-fight actions as properties that query the input link afresh on each read,
 * using fixed action names. Turbo is read as held, the two shoot buttons as released this frame,
 * and the horizontal and vertical bike axes both smoothed and raw. Enable and Disable only toggle
 * the inherited _enabled flag, and the category name is handed to the base class through the
 * Category override.
 */
using Services.Input;

namespace Services.InputService.Handlers
{
    public class BikeFightHandler : BaseInputHandler, IBikeFightHandler
    {
        public BikeFightHandler(IInputLink inputLink) : base(inputLink)
        {
        }

        public void Enable()
        {
            // Only sets the inherited flag. The link and its input categories are not touched
            // here.
            _enabled = true;
        }

        public void Disable()
        {
            _enabled = false;
        }
        
        /// <summary>
        /// A held check, so it stays true every frame while Turbo is down.
        /// </summary>
        public bool runButtonIsPressed => InputLink.GetButton(RunActionKey);

        /// <summary>
        /// True only in the frame when the shoot button is released, not while it is held.
        /// </summary>
        public bool shootLeftIsPressedUp => InputLink.GetButtonUp(ShootLeft);
        public bool shootRightIsPressedUp => InputLink.GetButtonUp(ShootRight);
        public float GetHorizontalAxi => InputLink.GetAxi(HorizontalAxiActionKey);
        public float GetHorizontalRawAxi => InputLink.GetRawAxi(HorizontalAxiActionKey);
        public float GetVerticalAxi => InputLink.GetAxi(VerticalAxiActionKey);

        public float GetVerticalAxiRaw => InputLink.GetRawAxi(VerticalAxiActionKey);

        private const string HorizontalAxiActionKey = "HorizontalBike";
        private const string VerticalAxiActionKey = "VerticalBike";
        private const string RunActionKey = "Turbo";
        private const string ShootRight = "ShootRight";
        private const string ShootLeft = "ShootLeft";
        /// <summary>
        /// Public so other code can refer to this category by the same name that Category returns.
        /// </summary>
        public const string CATEGORY = "BikeFightState";

        protected override string Category => CATEGORY;
    }
}
