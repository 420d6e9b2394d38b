using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Services.Input;
using UnityEngine;

namespace Tests.Game
{
    /// <summary>Starts the game as Start does, as a new process would, in its own data folder; and types keys.</summary>
    public static class GameStart
    {
        /// <summary>The persistent data folder of the last start.</summary>
        public static string DataPath { get; private set; }

        /// <summary>A new, empty persistent data folder (saves and preferences go there).</summary>
        public static string NewDataPath()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            return DataPath;
        }

        /// <summary>
        /// Registers Start's scenes (then what the test registers), and starts the engine on the
        /// scene with the game's hooks. The input service's cached link to the last run's device, the
        /// event queue, the story nodes' listeners and the scene-loaded, scene-unloaded and quit
        /// listeners of the last run are dropped, the random numbers start from the same seed, and
        /// the profile is the first, as a new process starts.
        /// </summary>
        public static List<string> Run(string scene, Action register = null)
        {
            NewWorld();
            GeneralSettings.currentProfile = 1;
            var log = new List<string>();
            Debug.logMessageReceived = (type, text) => log.Add(text);
            Start.Program.RegisterAll();
            register?.Invoke();
            EngineLoop.Start(scene, Start.Program.Scripts());
            return log;
        }

        /// <summary>
        /// Drops and finalizes the last run's world while nothing else runs (its finalizers reach the
        /// event queue, and on the finalizer thread during the next start they would create one in
        /// the middle of the scene's objects), and seeds the engine's random numbers, so that no
        /// test draws what an earlier one left.
        /// </summary>
        public static void NewWorld()
        {
            DropLastRun();
            EngineLoop.Start(null);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            DropLastRun();
            UnityEngine.Random.InitState(0);
        }

        static void DropLastRun()
        {
            foreach (var type in new[] { typeof(InputService), typeof(Outriders.Events.EventQueue), typeof(StoryNodesEventManager) })
                foreach (var f in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
            // The last run's objects were dropped, not destroyed, so they never left the engine's scene-loaded event.
            typeof(UnityEngine.SceneManagement.SceneManager).GetField("sceneLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Nor its quit and scene-unloaded events, whose listeners a new process has none of but the
            // engine's own (the preferences' save on quit); what the new run needs it adds as it starts.
            foreach (var (type, name) in new[] { (typeof(Application), "wantsToQuit"), (typeof(Application), "quitting"), (typeof(UnityEngine.SceneManagement.SceneManager), "sceneUnloaded") })
            {
                var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
                var listeners = (Delegate)field.GetValue(null);
                if (listeners != null)
                    field.SetValue(null, Delegate.Combine(Array.FindAll(listeners.GetInvocationList(), d => d.Method.DeclaringType.Assembly == typeof(Application).Assembly)));
            }
        }

        /// <summary>Taps each key as Start does: held for 3 frames, then 1 frame up.</summary>
        public static void Tap(params KeyCode[] keys)
        {
            foreach (var key in keys)
            {
                Input.Press(key);
                EngineLoop.Frames(3);
                Input.Release(key);
                EngineLoop.Frames(1);
            }
        }
    }
}
