// Stand-in for the Unity engine's Input: keys, the default Input Manager's buttons and axes, and
// any key, read from a keyboard that the start or a test presses.
//
// Pressing keys (stand-in only): Input.Press(KeyCode) and Input.Release(KeyCode) change the
// keyboard; the change is seen from the next frame on, and only then: GetKeyDown / GetButtonDown
// and anyKeyDown are true for that one frame, GetKeyUp / GetButtonUp for the frame after a
// release, and GetKey / GetButton while the key is held. A key pressed and released between two
// frames is held for one frame and goes up the next, which is how the start types keys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The keyboard as the frame sees it, and the buttons and axes of the default Input Manager.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> smoothed = new Dictionary<string, float>();
        static int _frame = -1;

        /// <summary>The default Input Manager: each button or axis with its negative and positive keys.</summary>
        static readonly Dictionary<string, KeyCode[][]> axes = new Dictionary<string, KeyCode[][]>
        {
            { "Horizontal", new[] { new[] { KeyCode.LeftArrow, KeyCode.A }, new[] { KeyCode.RightArrow, KeyCode.D } } },
            { "Vertical", new[] { new[] { KeyCode.DownArrow, KeyCode.S }, new[] { KeyCode.UpArrow, KeyCode.W } } },
            { "Fire1", new[] { new KeyCode[0], new[] { KeyCode.LeftControl, KeyCode.Mouse0 } } },
            { "Fire2", new[] { new KeyCode[0], new[] { KeyCode.LeftAlt, KeyCode.Mouse1 } } },
            { "Fire3", new[] { new KeyCode[0], new[] { KeyCode.LeftShift, KeyCode.Mouse2 } } },
            { "Jump", new[] { new KeyCode[0], new[] { KeyCode.Space } } },
            { "Submit", new[] { new KeyCode[0], new[] { KeyCode.Return, KeyCode.Space } } },
            { "Cancel", new[] { new KeyCode[0], new[] { KeyCode.Escape } } },
        };

        /// <summary>Presses a key on the keyboard (stand-in only); the next frame sees it go down.</summary>
        public static void Press(KeyCode key) { pressed.Add(key); released.Remove(key); }

        /// <summary>Releases a key (stand-in only); the next frame sees it go up.</summary>
        public static void Release(KeyCode key) { released.Add(key); }

        static Input() { Runtime.BeforeFixedUpdate += Latch; Runtime.BeforeUpdate += Latch; }

        /// <summary>A new player starts with no key held.</summary>
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); pressed.Clear(); released.Clear(); smoothed.Clear();
            _frame = -1;
        }

        /// <summary>Once a frame, before the scripts run, takes in what was pressed and released since the last frame.</summary>
        static void Latch()
        {
            if (_frame == Time.frameCount) return;
            _frame = Time.frameCount;
            down.Clear(); up.Clear();
            foreach (var k in pressed) if (held.Add(k)) down.Add(k);
            foreach (var k in released.Where(x => !pressed.Contains(x)).ToList())
            {
                if (held.Remove(k)) up.Add(k);
                released.Remove(k);
            }
            pressed.Clear();
            foreach (var name in axes.Keys)
            {
                float raw = GetAxisRaw(name), v = smoothed.TryGetValue(name, out var s) ? s : 0f;
                if (raw != 0f && Mathf.Sign(raw) != Mathf.Sign(v)) v = 0f;
                smoothed[name] = Mathf.MoveTowards(v, raw, 3f * Time.unscaledDeltaTime);
            }
        }

        static KeyCode[][] Axis(string name)
        {
            Latch();
            if (name == null || !axes.TryGetValue(name, out var keys)) throw new ArgumentException("Input Axis " + name + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
            return keys;
        }

        public static bool GetKey(KeyCode key) { Latch(); return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { Latch(); return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { Latch(); return up.Contains(key); }
        public static bool anyKeyDown { get { Latch(); return down.Count > 0; } }

        public static bool GetButton(string buttonName) { return Axis(buttonName)[1].Any(GetKey); }
        public static bool GetButtonDown(string buttonName) { return Axis(buttonName)[1].Any(GetKeyDown); }
        public static bool GetButtonUp(string buttonName) { return Axis(buttonName)[1].Any(GetKeyUp); }

        public static float GetAxisRaw(string axisName)
        {
            var keys = Axis(axisName);
            return (keys[1].Any(GetKey) ? 1f : 0f) - (keys[0].Any(GetKey) ? 1f : 0f);
        }

        /// <summary>The axis eases towards the keys' value at 3 units a second, and snaps to zero on reversing, as the Input Manager's defaults do.</summary>
        public static float GetAxis(string axisName)
        {
            Axis(axisName);
            return smoothed.TryGetValue(axisName, out var v) ? v : 0f;
        }
    }
}
