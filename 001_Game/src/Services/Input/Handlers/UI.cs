/*
 * Menu input handler that reads directions from two axis actions. The positive side gives right
 * and up, and the negative side gives left and down. InputService hands out separate instances for
 * general UI, terminal and options menu, so disabling one leaves the others reading input.
 */
namespace Services.Input.Handlers
{
    public class UI : BaseInputHandler, IUIHandler
    {
        public const string CATEGORY = "UI";

        private const string UIHorizontal = "UIHorizontal";
        private const string UIVertical = "UIVertical";
        private const string UISubmit = "UISubmit";
        private const string UICancel = "UICancel";
        private const string UIPause = "UIPause";

        public bool pauseIsPressedDown => InputLink.GetButtonDown(UIPause);

        public bool submitIsPressedDown => InputLink.GetButtonDown(UISubmit);
        public bool submitIsPressedUp => InputLink.GetButtonUp(UISubmit);

        public bool cancelIsPressedDown => InputLink.GetButtonDown(UICancel);
        public bool cancelIsPressedUp => InputLink.GetButtonUp(UICancel);

        public bool rightIsPressedDown => InputLink.GetButtonDown(UIHorizontal);
        public bool rightIsPressed => InputLink.GetButton(UIHorizontal);

        public bool leftIsPressedDown => InputLink.GetNegativeButtonDown(UIHorizontal);
        public bool leftIsPressed => InputLink.GetNegativeButton(UIHorizontal);

        public bool upIsPressedDown => InputLink.GetButtonDown(UIVertical);
        public bool upIsPressed => InputLink.GetButton(UIVertical);

        public bool downIsPressedDown => InputLink.GetNegativeButtonDown(UIVertical);
        public bool downIsPressed => InputLink.GetNegativeButton(UIVertical);

        public bool anyButtonDown => InputLink.GetAnyButtonDown();

        /// <summary>
        /// Raw values are cast to int, which truncates toward zero. A value of 0.7 becomes 0 and
        /// counts as still, so only a raw value of magnitude 1 or more registers as movement.
        /// </summary>
        public bool isSomeAxiMoving =>
            ((int)InputLink.GetRawAxi(UIVertical) != 0) || ((int)InputLink.GetRawAxi(UIHorizontal) != 0);

        protected override string Category
        {
            get { return CATEGORY; }
        }

        public UI(IInputLink inputLink) : base(inputLink)
        {
        }

        public void Enable()
        {
            _enabled = true;
        }

        public void Disable()
        {
            _enabled = false;
        }
    }
}
