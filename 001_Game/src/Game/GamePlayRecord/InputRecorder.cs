using UnityEngine;
using System;
using Rewired;

namespace Game.GamePlayRecord
{
    public class InputRecorder : MonoBehaviour
    {
        /// <summary>
        /// A constant seed kept for recordings.
        /// </summary>
        public const int FIXED_SEED = 123;
    }

    /// <summary>
    /// One input event from a Rewired controller.
    /// </summary>
    [Serializable]
    public class RecordedFrame
    {
        public enum InputType { PRESSED, PRESSED_DOWN, PRESSED_UP, AXIS_MOVED }
        
        public int controllerId;
        public ControllerType controllerType;
        public int buttonId;
        public string buttonIdentifier;
        public InputType inputType;
        public float time;
        public int frameNumber;
        public float axiValue;
        public float axiRawValue;
    }
}
