using System;
using Services.Input.Glyphs;
using UnityEngine;
using GlyphResponse = Services.Input.GlyphResponse;

namespace Entities.Services.Input
{
    public class UnityEditorInputLink : global::Services.Input.IInputLink
    {
        /// <summary>
        /// The caller sets these four fields. Every id passed to the matching getter returns the
        /// same stored value.
        /// </summary>
        public bool GetButtonResult;
        public bool GetButtonDownResult;
        public bool GetButtonUpResult;
        public float GetAxiResult;

        /// <summary>
        /// Holds no state, so there is nothing to set up and the actor id is ignored.
        /// </summary>
        public void Initialize(string actorId)
        {
        }

        public bool GetButton(string buttonId)
        {
            return GetButtonResult;
        }

        public bool GetButton(int buttonId)
        {
            return GetButtonResult;
        }

        public bool GetButtonDown(string buttonId)
        {
            return GetButtonDownResult;
        }

        public bool GetButtonDown(int buttonId)
        {
            return GetButtonDownResult;
        }

        /// <summary>
        /// The only member that reads real input, through Unity's legacy Input class.
        /// </summary>
        public bool GetAnyButtonDown()
        {
            return UnityEngine.Input.anyKeyDown;
        }

        public void SetActiveState(bool state, string category)
        {
        }

        /// <summary>
        /// Negative-direction queries always report false here.
        /// </summary>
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
            return GetButtonUpResult;
        }

        public bool GetButtonUp(int buttonId)
        {
            return GetButtonUpResult;
        }

        public float GetAxi(string axiId)
        {
            return GetAxiResult;
        }

        /// <summary>
        /// The cast truncates toward zero, so a stored 0.7 gives 0 and -1.0 gives -1.
        /// </summary>
        public float GetRawAxi(string axiId)
        {
            return (int) GetAxiResult;
        }

        public void ChangeInputCategory(string category)
        {
        }

        /// <summary>
        /// Always reports no controller, so GetActiveController returns None().
        /// </summary>
        public bool IsConnected() => false;
        public global::Services.Input.ControllerStatusChangeParams GetActiveController() => global::Services.Input.ControllerStatusChangeParams.None();

        /// <summary>
        /// The listener methods store nothing, so no controller callback ever fires from this link.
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

        /// <summary>
        /// Returns a default-constructed response, not the Invalid() factory value used by the
        /// Rewired link.
        /// </summary>
        public GlyphResponse GetGlyph(ControllerGlyphs controllerGlyphs, int actionId)
            => new GlyphResponse();
    }
}
