/*
 * Implements IInputLink on Unity's legacy Input manager, where buttons and axes are looked up by
 * their names in Unity's input settings. The integer-id overloads and negative-button queries
 * always return false. Categories, controller tracking, listeners, vibration and glyphs are all
 * inert, with None() or a default GlyphResponse as the answer.
 */
using System;
using Services.Input.Glyphs;
using GlyphResponse = Services.Input.GlyphResponse;

namespace Entities.Services.Input
{
    public class UnityInputLink : global::Services.Input.IInputLink
    {
        /// <summary>
        /// Reads the static Unity Input class directly, so it keeps no player or state and ignores
        /// the actor id.
        /// </summary>
        public void Initialize(string actorId)
        {
        }

        /// <summary>
        /// The string must be a button name configured in Unity's input settings. Unity's own
        /// behaviour applies to unknown names.
        /// </summary>
        public bool GetButton(string buttonId)
        {
            return UnityEngine.Input.GetButton(buttonId);
        }

        /// <summary>
        /// Integer ids have no meaning for Unity's legacy input, so these overloads always return
        /// false.
        /// </summary>
        public bool GetButton(int buttonId)
        {
            return false;
        }

        public bool GetButtonDown(string buttonId)
        {
            return UnityEngine.Input.GetButtonDown(buttonId);
        }

        public bool GetButtonDown(int buttonId)
        {
            return false;
        }

        public bool GetAnyButtonDown()
        {
            return UnityEngine.Input.anyKeyDown;
        }

        /// <summary>
        /// No categories exist here, so enabling or disabling one has no effect.
        /// </summary>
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
            return UnityEngine.Input.GetButtonUp(buttonId);
        }

        public bool GetButtonUp(int buttonId)
        {
            return false;
        }

        public float GetAxi(string axiId)
        {
            return UnityEngine.Input.GetAxis(axiId);
        }

        /// <summary>
        /// GetAxisRaw skips Unity's smoothing, so a keyboard axis jumps straight to -1, 0 or 1.
        /// </summary>
        public float GetRawAxi(string axiId)
        {
            return UnityEngine.Input.GetAxisRaw(axiId);
        }

        public void ChangeInputCategory(string category)
        {
        }

        /// <summary>
        /// Always reports no controller, and GetActiveController below returns the None() value to
        /// match.
        /// </summary>
        public bool IsConnected() => false;
        public global::Services.Input.ControllerStatusChangeParams GetActiveController() => global::Services.Input.ControllerStatusChangeParams.None();

        /// <summary>
        /// The listener methods keep nothing, so these callbacks are never raised.
        /// </summary>
        public void AddControllerConnectedListener(Action<global::Services.Input.ControllerStatusChangeParams> connectionCallback)
        {
        }

        public void RemoveControllerConnectedListener(Action<global::Services.Input.ControllerStatusChangeParams> connectionCallback)
        {
        }

        public void AddControllerPreDisConnectedListener(Action<global::Services.Input.ControllerStatusChangeParams> disconnectionCallback)
        {
        }

        public void RemoveControllerPreDisConnectedListener(
            Action<global::Services.Input.ControllerStatusChangeParams> disconnectionCallback)
        {
        }

        public void AddControllerDisConnectedListener(Action<global::Services.Input.ControllerStatusChangeParams> disconnectionCallback)
        {
        }

        public void RemoveControllerDisConnectedListener(Action<global::Services.Input.ControllerStatusChangeParams> disconnectionCallback)
        {
        }

        public void AddLastActiveControllerChangedDelegate(Action<global::Services.Input.ControllerStatusChangeParams> callback)
        {
        }

        public void RemoveLastActiveControllerChangedDelegate(Action<global::Services.Input.ControllerStatusChangeParams> callback)
        {
        }

        public void SetVibration(
            float leftMotorLevel,
            float rightMotorLevel,
            float leftMotorDuration,
            float rightMotorDuration)
        {
        }

        public GlyphResponse GetGlyph(ControllerGlyphs controllerGlyphs, int actionId)
            => new GlyphResponse();
    }
}
