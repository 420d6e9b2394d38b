/*
 * Turns the four interaction verbs, look at, talk to, touch and close interaction, into press and
 * release properties on the input link. Every read queries the link again. Enable and Disable only
 * toggle the inherited _enabled flag, and the category "BasicInteraction" reaches the base class
 * through the Category override.
 */
using Services.Input;

namespace Services.InputService.Handlers
{
    public class InteractionHandler : BaseInputHandler, IInteractionHandler
    {
        /// <summary>
        /// The action names contain spaces and must match the names defined for the link exactly.
        /// </summary>
        private const string LookAt = "Look at";
        private const string TalkTo = "Talk to";
        private const string Touch = "Touch";
        private const string CloseInteraction = "Close interaction";
        public const string CATEGORY = "BasicInteraction";

        public InteractionHandler(IInputLink inputLink) : base(inputLink)
        {
        }

        /// <summary>
        /// Changes only the inherited flag, not any state held by the input link.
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
        /// Each verb has a PressedUp property for the release frame and a PressedDown property for
        /// the press frame.
        /// </summary>
        public bool lookAtPressedUp => InputLink.GetButtonUp(LookAt);
        public bool lookAtPressedDown => InputLink.GetButtonDown(LookAt);
        public bool talkToPressedUp => InputLink.GetButtonUp(TalkTo);
        public bool talkToPressedDown => InputLink.GetButtonDown(TalkTo);
        public bool touchPressedDown => InputLink.GetButtonDown(Touch);
        public bool touchPressedUp => InputLink.GetButtonUp(Touch);
        public bool closeInteractionPressedUp => InputLink.GetButtonUp(CloseInteraction);
        public bool closeInteractionPressedDown => InputLink.GetButtonDown(CloseInteraction);
        protected override string Category => CATEGORY;
    }
}
