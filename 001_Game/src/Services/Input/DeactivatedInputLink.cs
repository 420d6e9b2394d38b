/*
 * Null-object IInputLink that answers every query with a neutral value and ignores every command.
 * Button reads return false and axis reads return 0. Listener registration and vibration do
 * nothing, and status or glyph requests return placeholder values. BaseInputHandler returns a
 * shared instance of it while a handler is disabled, so gameplay code can keep polling without
 * null checks.
 */
using Rewired.Data;
using System;

namespace Services.Input
{
    public class DeactivatedInputLink : IInputLink
    {
        /// <summary>
        /// The actor id is ignored, because nothing here is ever read from a device.
        /// </summary>
        public void Initialize(string actorId)
        {
        }

        public bool GetButton(string buttonId)
        {
            return false;
        }

        public bool GetButton(int buttonId)
        {
            return false;
        }

        public bool GetButtonDown(string buttonId)
        {
            return false;
        }

        public bool GetButtonDown(int buttonId)
        {
            return false;
        }


        public bool GetAnyButtonDown()
        {
            return false;
        }

        public void SetActiveState(bool state, string category)
        {
        }

        public bool GetNegativeButtonDown(string buttonId)
        {
            return false;
        }

        public bool GetNegativeButton(string buttonId)
        {
            return false;
        }

        public bool GetButtonUp(string buttonId)
        {
            return false;
        }

        public bool GetButtonUp(int buttonId)
        {
            return false;
        }

        /// <summary>
        /// Axis reads return 0, so any movement derived from them stays still.
        /// </summary>
        public float GetAxi(string axiId)
        {
            return 0f;
        }

        public float GetRawAxi(string axiId)
        {
            return 0f;
        }

        public void ChangeInputCategory(string category)
        {
        }

        public bool IsConnected()
        {
            return false;
        }

        public ControllerStatusChangeParams GetActiveController()
        {
            // Placeholder whose type is "Unknown", so callers see neither a joystick nor a
            // keyboard.
            return ControllerStatusChangeParams.None();
        }

        /// <summary>
        /// Callbacks given here are not stored and are never called.
        /// </summary>
        public void AddControllerConnectedListener(Action<ControllerStatusChangeParams> connectionCallback)
        {
        }

        public void RemoveControllerConnectedListener(Action<ControllerStatusChangeParams> connectionCallback)
        {
        }

        public void AddControllerPreDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback)
        {
        }

        public void RemoveControllerPreDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback)
        {
        }

        public void AddControllerDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback)
        {
        }

        public void RemoveControllerDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback)
        {
        }

        public void AddLastActiveControllerChangedDelegate(Action<ControllerStatusChangeParams> callback)
        {
        }

        public void RemoveLastActiveControllerChangedDelegate(Action<ControllerStatusChangeParams> callback)
        {
        }

        /// <summary>
        /// Vibration requests are discarded.
        /// </summary>
        public void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration,
            float rightMotorDuration)
        {
        }

        public GlyphResponse GetGlyph(Glyphs.ControllerGlyphs controllerGlyphs, int actionId)
        {
            // A default GlyphResponse has valid false and no sprite, the same as
            // GlyphResponse.Invalid().
            return new GlyphResponse();
        }
    }
}
