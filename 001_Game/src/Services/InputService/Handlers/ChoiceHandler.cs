/*
 * Maps four numbered choice actions, "Option1" to "Option4", to released and pressed queries on
 * the input link under the "Choice" category. Each property asks the link again on every read.
 */
using Services.Input;

namespace Services.InputService.Handlers
{
    public class ChoiceHandler : BaseInputHandler
    {
        /// <summary>
        /// Public so other code can use the same category name that Category returns.
        /// </summary>
        public const string CATEGORY = "Choice";

        private const string Option1 = "Option1";
        private const string Option2 = "Option2";
        private const string Option3 = "Option3";
        private const string Option4 = "Option4";
        
        public ChoiceHandler(IInputLink inputLink) : base(inputLink)
        {
        }

        /// <summary>
        /// Each option has two properties: PressedUp is true in the release frame and PressedDown
        /// in the press frame.
        /// </summary>
        public bool option1PressedUp => InputLink.GetButtonUp(Option1);
        public bool option1PressedDown => InputLink.GetButtonDown(Option1);
        
        public bool option2PressedUp => InputLink.GetButtonUp(Option2);
        public bool option2PressedDown => InputLink.GetButtonDown(Option2);
        
        public bool option3PressedUp => InputLink.GetButtonUp(Option3);
        public bool option3PressedDown => InputLink.GetButtonDown(Option3);
        
        public bool option4PressedUp => InputLink.GetButtonUp(Option4);
        public bool option4PressedDown => InputLink.GetButtonDown(Option4);
        
        protected override string Category => CATEGORY;
    }
}
