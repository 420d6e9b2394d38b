/*
 * Common base for input handlers that read one shared IInputLink and can be switched off without
 * touching the link. While a handler is disabled, the InputLink property hands back a shared
 * do-nothing link, so subclass queries read false or zero. The controller-status, category and
 * active-state methods go straight to the stored link and keep working either way.
 */
using System;

namespace Services.Input
{
    public abstract class BaseInputHandler
    {
        /// <summary>
        /// One static instance serves every handler while it is disabled.
        /// </summary>
        protected static readonly IInputLink DisabledInput = new DeactivatedInputLink();
        protected IInputLink _inputLink;

        protected bool _enabled = true;

        protected BaseInputHandler(IInputLink inputLink)
        {
            InputLink = inputLink;
        }

        protected IInputLink InputLink
        {
            get
            {
                // Checked on every read, so toggling _enabled takes effect on the next query.
                if (!_enabled) return DisabledInput;
                return _inputLink;
            }
            // Setting always stores the real link, so an override made while disabled is used once
            // the handler is re-enabled.
            set { _inputLink = value; }
        }

        public void OverrideInputLink(IInputLink inputLink)
        {
            InputLink = inputLink;
        }

        public bool IsConnected()
        {
            return _inputLink.IsConnected();
        }

        public void AddControllerConnectedListener(Action<ControllerStatusChangeParams> changeStatusParams)
        {
            _inputLink.AddControllerConnectedListener(changeStatusParams);
        }

        public void RemoveControllerConnectedListener(Action<ControllerStatusChangeParams> changeStatusParams)
        {
            _inputLink.RemoveControllerConnectedListener(changeStatusParams);
        }

        public void AddControllerDisConnectedListener(Action<ControllerStatusChangeParams> changeStatusParams)
        {
            _inputLink.AddControllerDisConnectedListener(changeStatusParams);
        }

        public void RemoveControllerDisConnectedListener(Action<ControllerStatusChangeParams> changeStatusParams)
        {
            _inputLink.RemoveControllerDisConnectedListener(changeStatusParams);
        }

        public void ChangeInputCategory(string inputCategory)
        {
            _inputLink.ChangeInputCategory(inputCategory);
        }

        public void SetActiveState(bool state)
        {
            _inputLink.SetActiveState(state, Category);
        }

        protected abstract string Category { get; }
    }
}
