/*
 * Reads the exploration actions, run, open interaction and open inventory, plus the horizontal and
 * vertical movement axes, from the input link by fixed action names. The values are never cached,
 * so every property read queries the link again. IsMoving combines the two raw axes. Enable and
 * Disable only flip the inherited _enabled flag, and the category name goes to the base class
 * through the Category override.
 */
using Services.Input;

namespace Services.InputService.Handlers
{
    public class ExplorationHandler : BaseInputHandler, IExplorationHandler
    {
        public ExplorationHandler(IInputLink inputLink) : base(inputLink)
        {
        }

        /// <summary>
        /// Only sets the inherited flag. The input link's categories are left unchanged.
        /// </summary>
        public void Enable()
        {
            _enabled = true;
        }
        
        public void Disable()
        {
            _enabled = false;
        }
        

        /// <summary>
        /// A held check, true on every frame while Run is down.
        /// </summary>
        public bool runButtonIsPressed => InputLink.GetButton(RunActionKey);
        /// <summary>
        /// The action name these use is "Open interaction", while the property names are spelled
        /// "Interation".
        /// </summary>
        public bool openInterationIsPressedUp => InputLink.GetButtonUp(OpenInteration);
        public bool openInterationIsPressedDown => InputLink.GetButtonDown(OpenInteration);
        public bool openInventoryIsPressedUp => InputLink.GetButtonUp(OpenInventory);
        public bool openInventoryIsPressedDown => InputLink.GetButtonDown(OpenInventory);

        public float GetHorizontalAxi
        {
            get
            {
                return InputLink.GetAxi(HorizontalAxiActionKey);
            }
        }

        public float GetHorizontalRawAxi
        {
            get
            {
                return InputLink.GetRawAxi(HorizontalAxiActionKey);
            }
        }

        public float GetVerticalAxi => InputLink.GetAxi(VerticalAxiActionKey);

        public float GetVerticalAxiRaw => InputLink.GetRawAxi(VerticalAxiActionKey);

        /// <summary>
        /// Uses the raw axes, so any nonzero input counts as moving. For example, a raw horizontal
        /// -1 with a raw vertical 0 gives true, and only both axes at exactly 0 give false.
        /// </summary>
        public bool IsMoving =>
            GetHorizontalRawAxi != 0.0f ||
            GetVerticalAxiRaw != 0.0f;

        /// <summary>
        /// These strings must match the action names defined for the link, including spaces and
        /// capitals.
        /// </summary>
        private const string HorizontalAxiActionKey = "Horizontal movement";
        private const string VerticalAxiActionKey = "Vertical movement";
        private const string RunActionKey = "Run";


        private const string OpenInteration = "Open interaction";
        private const string OpenInventory = "Open inventory";
        public const string CATEGORY = "ExploreState";

        protected override string Category => CATEGORY;
    }
}
