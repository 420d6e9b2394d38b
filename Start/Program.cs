using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The console start: registers every scene under Start/Scenes (and the prefabs they bring),
    /// loads SCENE through EngineLoop.Start and runs it for SECONDS of game time, or, with no
    /// SCENE, starts the game from its first scene.
    /// </summary>
    public static class Program
    {
        /// <summary>The scene the built game opens with.</summary>
        public const string FirstScene = "ElreZoDemo";

        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : FirstScene;
            float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : float.PositiveInfinity;
            RegisterAll();
            try
            {
                EngineLoop.Start(scene, Scripts());
                if (float.IsPositiveInfinity(seconds)) RunInRealTime();
                else EngineLoop.Seconds(seconds);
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

        /// <summary>Without SECONDS the game runs at 60 frames a second of real time until it quits.</summary>
        static void RunInRealTime()
        {
            bool quit = false;
            Application.quitting += () => quit = true;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            long frames = 0;
            while (!quit)
            {
                EngineLoop.Frame();
                frames++;
                var ahead = TimeSpan.FromSeconds(frames * Time.FrameLength) - clock.Elapsed;
                if (ahead > TimeSpan.Zero) System.Threading.Thread.Sleep(ahead);
            }
        }
    }
}
