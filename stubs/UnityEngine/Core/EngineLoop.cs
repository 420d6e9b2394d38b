// Stand-in-only driver of the stand-in engine: what the Unity player does around the scripts.
// Start runs the [RuntimeInitializeOnLoadMethod] hooks in the engine's order around loading the
// first scene; Frame, Frames and Seconds run frames of 1/60 s of game time; Focus tells the
// behaviours that the window gained or lost focus.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

        /// <summary>Registers a scene: build creates its GameObjects and components with their fields set.</summary>
        public static void AddScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = build;
        }

        /// <summary>Registers an asset (a prefab, a ScriptableObject) that Resources.Load finds under path.</summary>
        public static void AddResource(string path, Object asset)
        {
            resources[path] = asset;
            if (asset is GameObject go) Runtime.MarkAsset(go);
        }

        /// <summary>
        /// Starts the player anew: destroys what was there, runs the hooks of the given assemblies
        /// (SubsystemRegistration, AfterAssembliesLoaded, BeforeSplashScreen, BeforeSceneLoad),
        /// loads the first scene, then runs the AfterSceneLoad hooks.
        /// </summary>
        public static void Start(string firstScene, params Assembly[] scripts)
        {
            Runtime.Reset();
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Application.quitRequested = false;
            Application.isFocused = true;
            Runtime.loading = 0;
            var hooks = scripts.Distinct().SelectMany(a => SafeTypes(a))
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => new { m, a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() })
                .Where(x => x.a != null).ToList();
            void Run(RuntimeInitializeLoadType type)
            {
                foreach (var h in hooks.Where(x => x.a.loadType == type))
                {
                    try { h.m.Invoke(null, null); }
                    catch (TargetInvocationException e) when (e.InnerException is EngineException) { throw e.InnerException; }
                }
            }
            Runtime.running++;
            try
            {
                Run(RuntimeInitializeLoadType.SubsystemRegistration);
                Run(RuntimeInitializeLoadType.AfterAssembliesLoaded);
                Run(RuntimeInitializeLoadType.BeforeSplashScreen);
                Run(RuntimeInitializeLoadType.BeforeSceneLoad);
                if (firstScene != null) SceneManager.LoadNow(firstScene);
                Run(RuntimeInitializeLoadType.AfterSceneLoad);
            }
            finally { Runtime.running--; }
        }

        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        /// <summary>Runs one frame: fixed steps, Update, coroutines, LateUpdate, then what waits for the end of the frame.</summary>
        public static void Frame()
        {
            Runtime.Frame();
            SceneManager.EndOfFrame();
        }

        /// <summary>The player's window gains or loses focus: every running behaviour gets OnApplicationFocus.</summary>
        public static void Focus(bool hasFocus)
        {
            Application.isFocused = hasFocus;
            Runtime.SendToAll("OnApplicationFocus", hasFocus);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !Application.quitRequested; i++) Frame();
        }

        /// <summary>Runs frames until the given seconds of unscaled game time have passed, or the game quits.</summary>
        public static void Seconds(float seconds)
        {
            float end = Time.unscaledTime + seconds - Time.FrameLength / 2f;
            while (Time.unscaledTime < end && !Application.quitRequested) Frame();
        }
    }
}
