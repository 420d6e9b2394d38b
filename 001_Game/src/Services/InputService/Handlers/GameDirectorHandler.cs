/*
 * Reads the UI actions for pause, submit and cancel, plus a press on the vertical UI action, from
 * the input link by fixed action names, and reports its category as "UI". Every property queries
 * the link again on each read.
 */
using Services.Input;

namespace Services.InputService.Handlers
{
    public class GameDirectorHandler : BaseInputHandler
    {
        private const string PAUSE_ACTION_ID = "UIPause";
        private const string UIHorizontal = "UIHorizontal";
        private const string UIVertical = "UIVertical";
        private const string UISubmit = "UISubmit";
        private const string UICancel = "UICancel";
        
        public GameDirectorHandler(IInputLink inputLink) : base(inputLink)
        {
        }

        /// <summary>
        /// Reads through the _inputLink member, while the other properties go through InputLink.
        /// </summary>
        public bool pauseIsPressedDown => _inputLink.GetButtonDown(PAUSE_ACTION_ID);
        public bool submitIsPressedDown => InputLink.GetButtonDown(UISubmit);
        public bool submitIsPressedUp => InputLink.GetButtonUp(UISubmit);
        public bool cancelIsPressedDown => InputLink.GetButtonDown(UICancel);
        public bool cancelIsPressedUp => InputLink.GetButtonUp(UICancel);
        /// <summary>
        /// Reports a press on the whole UIVertical action, whichever direction it came from.
        /// </summary>
        public bool upIsPressedDown => InputLink.GetButtonDown(UIVertical);

        /// <summary>
        /// Returns the literal "UI" rather than a named CATEGORY constant.
        /// </summary>
        protected override string Category => "UI";
    }
}
