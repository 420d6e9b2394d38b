/*
 * Per-actor input source. After Initialize with an actor id, it answers button queries (held,
 * down, up and negative) and axis queries, switches the active state and input category, and
 * reports the active controller. It also manages controller connection listeners, vibration and
 * glyph lookup.
 */
using System;
using Services.Input.Glyphs;

namespace Services.Input
{
    public interface IInputLink
    {
        /// <summary>
        /// Because this enum is nested inside the interface, outside code names it
        /// IInputLink.ControllerType; nested types in interfaces need C# 8 or later.
        /// </summary>
        public enum ControllerType
        {
            Keyboard,
            Joystick,
            Mouse,
            Custom
        }

        void Initialize(string actorId);

        /// <summary>
        /// Buttons can be queried by string id or by int id; GetButton, GetButtonDown and
        /// GetButtonUp each have both overloads, while the negative-button queries take strings
        /// only.
        /// </summary>
        bool GetButton(string buttonId);

        bool GetButton(int buttonId);

        bool GetButtonDown(string buttonId);

        bool GetButtonDown(int buttonId);

        bool GetAnyButtonDown();

        /// <summary>
        /// The category argument defaults to null when the caller omits it.
        /// </summary>
        void SetActiveState(bool isActive, string inputCategory = null);

        bool GetNegativeButtonDown(string buttonId);

        bool GetNegativeButton(string buttonId);

        bool GetButtonUp(string buttonId);

        bool GetButtonUp(int buttonId);

        /// <summary>
        /// Both axis queries, GetAxi and GetRawAxi, take a string axis id only.
        /// </summary>
        float GetAxi(string axiId);

        float GetRawAxi(string axiId);

        void ChangeInputCategory(string category);

        bool IsConnected();

        ControllerStatusChangeParams GetActiveController();

        /// <summary>
        /// Controller listeners come in add and remove pairs for connected, pre-disconnected,
        /// disconnected and last-active-changed events, and every one of them takes
        /// ControllerStatusChangeParams.
        /// </summary>
        void AddControllerConnectedListener(Action<ControllerStatusChangeParams> connectionCallback);
        void RemoveControllerConnectedListener(Action<ControllerStatusChangeParams> connectionCallback);
        void AddControllerPreDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback);

        void RemoveControllerPreDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback);

        void AddControllerDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback);

        void RemoveControllerDisConnectedListener(Action<ControllerStatusChangeParams> disconnectionCallback);

        void AddLastActiveControllerChangedDelegate(Action<ControllerStatusChangeParams> callback);
        void RemoveLastActiveControllerChangedDelegate(Action<ControllerStatusChangeParams> callback);
        
        /// <summary>
        /// The left and right motors each take their own level and duration.
        /// </summary>
        void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration);
        /// <summary>
        /// Looks up the glyph for an action id within the given controller glyph set.
        /// </summary>
        GlyphResponse GetGlyph(ControllerGlyphs controllerGlyphs, int actionId);
    }
}
