// Stand-in for Rewired's Controller, Keyboard and Joystick: devices with buttons whose values are
// read once a frame (see ReInput.cs for the stand-in-only press API).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    /// <summary>A controller: its identity and its buttons, sampled once a frame.</summary>
    public abstract class Controller
    {
        readonly List<Button> _buttons;

        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }
        public Guid hardwareTypeGuid { get; }
        public int buttonCount { get { return _buttons.Count; } }
        public IList<Button> Buttons { get { return _buttons.AsReadOnly(); } }

        protected Controller(int id, string name, ControllerType type, Guid hardwareTypeGuid, IEnumerable<ElementIdentifier> elements)
        {
            this.id = id;
            this.name = name;
            this.type = type;
            this.hardwareTypeGuid = hardwareTypeGuid;
            _buttons = elements.Select(e => new Button(e)).ToList();
        }

        /// <summary>The device: whether the button at index is held now.</summary>
        internal abstract bool Read(int index);

        /// <summary>True when a button went down this frame.</summary>
        public bool GetAnyButtonDown()
        {
            ReInput.Update();
            return AnyDown();
        }

        internal bool AnyDown() { return _buttons.Any(b => b.current && !b.previous); }

        internal void Sample()
        {
            for (int i = 0; i < _buttons.Count; i++)
            {
                _buttons[i].previous = _buttons[i].current;
                _buttons[i].current = Read(i);
            }
        }

        internal bool IsPressed(int elementIdentifierId)
        {
            var button = _buttons.Find(b => b.id == elementIdentifierId);
            return button != null && button.current;
        }

        /// <summary>A button element of the controller.</summary>
        public sealed class Button
        {
            internal bool current, previous;

            internal Button(ElementIdentifier elementIdentifier) { this.elementIdentifier = elementIdentifier; }

            public int id { get { return elementIdentifier.id; } }
            public ElementIdentifier elementIdentifier { get; }
            public bool value { get { ReInput.Update(); return current; } }
        }
    }

    /// <summary>The id and name of a controller element.</summary>
    public sealed class ElementIdentifier
    {
        public int id { get; }
        public string name { get; }

        internal ElementIdentifier(int id, string name) { this.id = id; this.name = name; }
    }

    /// <summary>The keyboard: one button per KeyboardKeyCode, whose element id is the key code.</summary>
    public sealed class Keyboard : Controller
    {
        static readonly KeyboardKeyCode[] _keys = Enum.GetValues(typeof(KeyboardKeyCode)).Cast<KeyboardKeyCode>().Where(k => k != KeyboardKeyCode.None).ToArray();

        internal Keyboard() : base(0, "Keyboard", ControllerType.Keyboard, Guid.Empty, _keys.Select(k => new ElementIdentifier((int)k, k.ToString()))) { }

        /// <summary>The keyboard device: whether the key is held, read from the engine's Input (KeyboardKeyCode numbers are KeyCode's).</summary>
        internal static bool IsKeyPressed(KeyboardKeyCode key) { return UnityEngine.Input.GetKey((KeyCode)(int)key); }

        internal static KeyboardKeyCode Parse(string keyName) { return (KeyboardKeyCode)Enum.Parse(typeof(KeyboardKeyCode), keyName, true); }

        internal override bool Read(int index) { return IsKeyPressed(_keys[index]); }
    }

    /// <summary>A joystick: numbered buttons and two vibration motors.</summary>
    public sealed class Joystick : Controller
    {
        static int _nextId;
        readonly bool[] _held;
        readonly float[] _motorLevel = new float[2];
        readonly float[] _motorEnd = new float[2];

        Joystick(string name, int buttonCount, Guid hardwareTypeGuid)
            : base(_nextId++, name, ControllerType.Joystick, hardwareTypeGuid, Enumerable.Range(0, buttonCount).Select(i => new ElementIdentifier(i, "Button " + i)))
        {
            _held = new bool[buttonCount];
        }

        /// <summary>Stand-in only: plugs a joystick in; it goes to the first player that takes joysticks.</summary>
        public static Joystick Connect(string name, int buttonCount = 16, Guid hardwareTypeGuid = default)
        {
            var joystick = new Joystick(name, buttonCount, hardwareTypeGuid);
            ReInput.Connect(joystick);
            return joystick;
        }

        /// <summary>Stand-in only: unplugs the joystick.</summary>
        public void Disconnect() { ReInput.Disconnect(this); }

        /// <summary>Stand-in only: holds a button down.</summary>
        public void PressButton(int index) { _held[index] = true; }

        /// <summary>Stand-in only: lets a button go.</summary>
        public void ReleaseButton(int index) { _held[index] = false; }

        internal override bool Read(int index) { return _held[index]; }

        public float vibrationLeftMotor { get { return Motor(0); } }
        public float vibrationRightMotor { get { return Motor(1); } }

        /// <summary>Runs each motor at its level for its duration in seconds (0: until set again).</summary>
        public void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration)
        {
            _motorLevel[0] = Mathf.Clamp01(leftMotorLevel);
            _motorLevel[1] = Mathf.Clamp01(rightMotorLevel);
            _motorEnd[0] = leftMotorDuration > 0f ? Time.unscaledTime + leftMotorDuration : float.PositiveInfinity;
            _motorEnd[1] = rightMotorDuration > 0f ? Time.unscaledTime + rightMotorDuration : float.PositiveInfinity;
        }

        float Motor(int motor) { return Time.unscaledTime < _motorEnd[motor] ? _motorLevel[motor] : 0f; }
    }

    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2, Custom = 20 }

    /// <summary>What a connection event tells: the controller's id, name and type.</summary>
    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public string name { get; }
        public int controllerId { get; }
        public ControllerType controllerType { get; }

        internal ControllerStatusChangedEventArgs(Controller controller)
        {
            name = controller.name;
            controllerId = controller.id;
            controllerType = controller.type;
        }
    }
}
