using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The console start: registers every scene under Start/Scenes (and the prefabs they bring),
    /// loads SCENE through EngineLoop.Start and runs it for SECONDS of game time, or, with no
    /// SCENE, starts the game from its first scene. Each line typed on standard input names keys
    /// to tap one after another (KeyCode names such as Return, DownArrow, Escape, or single
    /// characters), each held for a few frames; a line "hold KEY S" holds one key for S seconds
    /// ("hold KEY+KEY S" holds them together);
    /// a line "wait S" waits S seconds of game time; "focus" and "joystick" lines work the other
    /// devices (see Device).
    /// </summary>
    public static class Program
    {
        /// <summary>The scene the built game opens with.</summary>
        public const string FirstScene = "Logo";

        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : FirstScene;
            float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : float.PositiveInfinity;
            RegisterAll();
            try
            {
                EngineLoop.Start(scene, Scripts());
                new System.Threading.Thread(ReadLines) { IsBackground = true }.Start();
                Run(seconds);
            }
            catch (EngineException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            return 0;
        }

        /// <summary>Calls Register on every scene class under Start.Scenes: each adds its scene and the prefabs it loads.</summary>
        public static void RegisterAll()
        {
            foreach (var type in typeof(Program).Assembly.GetTypes().Where(t => t.Namespace == "Start.Scenes"))
                type.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes)?.Invoke(null, null);
        }

        /// <summary>The project's assemblies, whose [RuntimeInitializeOnLoadMethod] hooks the engine runs.</summary>
        public static Assembly[] Scripts()
        {
            return typeof(Program).Assembly.GetReferencedAssemblies()
                .Where(n => !n.Name.StartsWith("System") && !n.Name.StartsWith("Microsoft") && n.Name != "netstandard" && n.Name != "UnityEngine")
                .Select(Assembly.Load).ToArray();
        }

        /// <summary>Runs SECONDS of game time as fast as it can, or without SECONDS at 60 frames a second of real time until the game quits; typed keys go in before each frame.</summary>
        static void Run(float seconds)
        {
            bool quit = false;
            Application.quitting += () => quit = true;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (long frames = 0; !quit && frames < Math.Round(seconds / Time.FrameLength); frames++)
            {
                TypeKeys();
                EngineLoop.Frame();
                var ahead = TimeSpan.FromSeconds((frames + 1) * Time.FrameLength) - clock.Elapsed;
                if (float.IsPositiveInfinity(seconds) && ahead > TimeSpan.Zero) System.Threading.Thread.Sleep(ahead);
            }
            // The player closes at the end, as its window would: the quit listeners run and the preferences are saved.
            Application.Quit();
        }

        static readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        static readonly Queue<string> keys = new Queue<string>();
        static readonly List<KeyCode> held = new List<KeyCode>();
        static int frameCount;
        static int holdFrames;

        static void ReadLines()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }

        static Rewired.Joystick joystick;

        /// <summary>
        /// The other devices: "focus off" / "focus on" (the window loses or regains focus),
        /// "joystick plug" / "joystick press" / "joystick release" / "joystick unplug" (a gamepad
        /// plugged in, its first button held or let go, unplugged).
        /// </summary>
        static bool Device(string device, string what)
        {
            if (device == "focus") EngineLoop.Focus(what == "on");
            else if (device != "joystick") return false;
            else if (what == "plug") joystick = Rewired.Joystick.Connect("Gamepad");
            else if (what == "press") joystick.PressButton(0);
            else if (what == "release") joystick.ReleaseButton(0);
            else joystick.Disconnect();
            return true;
        }

        /// <summary>Holds a key for 3 frames and leaves 1 frame up before the next, so each tap is seen going down and up.</summary>
        static void TypeKeys()
        {
            if (frameCount > 0 && --frameCount > 0) return;
            if (held.Count > 0)
            {
                held.ForEach(Input.Release);
                held.Clear();
                frameCount = 1;
                return;
            }
            // Piped keys are timed from game time 0: the frame waits for the reader's next line (or the end of input).
            if (keys.Count == 0 && lines.TryTake(out var line, Console.IsInputRedirected ? System.Threading.Timeout.Infinite : 0))
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 2 && words[0] == "wait")
                {
                    frameCount = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.FrameLength);
                    return;
                }
                if (words.Length == 2 && Device(words[0], words[1])) return;
                if (words.Length == 3 && words[0] == "hold")
                {
                    keys.Enqueue(words[1]);
                    holdFrames = (int)Math.Round(float.Parse(words[2], CultureInfo.InvariantCulture) / Time.FrameLength);
                }
                else foreach (var word in words) keys.Enqueue(word);
            }
            if (keys.Count == 0) return;
            foreach (var part in keys.Dequeue().Split('+'))
            {
                var key = part.Length == 1 && char.IsDigit(part[0]) ? "Alpha" + part : part;
                if (!Enum.TryParse(key, true, out KeyCode code) || code == KeyCode.None)
                {
                    Console.Error.WriteLine("Unknown key: " + key);
                    continue;
                }
                held.Add(code);
                Input.Press(code);
            }
            if (held.Count == 0) return;
            frameCount = holdFrames > 0 ? holdFrames : 3;
            holdFrames = 0;
        }
    }
}
