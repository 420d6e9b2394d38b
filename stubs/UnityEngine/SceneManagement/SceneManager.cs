// Stand-in for the Unity engine's SceneManager: loading runs the scene that the start registered
// under that name, after destroying the old scene's objects that are not DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static Scene _active;
        static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return _active.IsValid() ? 1 : 0; } }
        public static int sceneCountInBuildSettings { get { return EngineLoop.sceneOrder.Count; } }

        internal static void Reset()
        {
            _active = new Scene();
            pending.Clear();
        }

        public static Scene GetActiveScene() { return _active; }
        /// <summary>
        /// The index is ignored and the single active scene returned, where Unity throws for an
        /// index outside the loaded scenes.
        /// </summary>
        public static Scene GetSceneAt(int index) { return _active; }
        public static Scene GetSceneByName(string name) { return _active.name == name ? _active : new Scene(); }
        public static Scene GetSceneByBuildIndex(int buildIndex) { return _active.IsValid() && _active.buildIndex == buildIndex ? _active : new Scene(); }
        public static bool SetActiveScene(Scene scene) { return scene == _active; }

        static string NameOf(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= EngineLoop.sceneOrder.Count)
                throw new EngineException("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings");
            return EngineLoop.sceneOrder[buildIndex];
        }

        static void Check(string name)
        {
            // An unknown name throws here, as a bad build index does in NameOf, while Unity logs
            // an error and loads nothing, LoadSceneAsync returning null.
            if (!EngineLoop.scenes.ContainsKey(name))
                throw new EngineException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
        }

        /// <summary>As the engine does, a scene with no name is not loaded: it logs so and loads nothing.</summary>
        static bool Named(string name)
        {
            if (!string.IsNullOrEmpty(name)) return true;
            Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index -1");
            return false;
        }

        /// <summary>As in the engine, the scene is loaded at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex)); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }

        /// <summary>
        /// mode is never used: every load replaces the old scene and LoadNow reports
        /// LoadSceneMode.Single, whereas Unity's Additive keeps the scenes already loaded.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Named(sceneName)) return;
            Check(sceneName);
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }

        /// <summary>The load takes a few frames: progress climbs to 0.9, then the scene activates once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Named(sceneName)) return null;
            Check(sceneName);
            var op = new AsyncOperation { loadFrames = AsyncOperation.FramesToLoad };
            pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        internal static void EndOfFrame()
        {
            foreach (var kv in pending.ToArray())
            {
                var op = kv.Value;
                if (op.loadFrames > 0)
                {
                    op.loadFrames--;
                    op.progress = 0.9f * (1f - (float)op.loadFrames / AsyncOperation.FramesToLoad);
                    continue;
                }
                if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
                pending.Remove(kv);
                LoadNow(kv.Key);
                op.Complete();
            }
        }

        /// <summary>Destroys the old scene's objects (not those kept with DontDestroyOnLoad), builds the new one, wakes it and fires sceneLoaded.</summary>
        internal static void LoadNow(string sceneName)
        {
            Check(sceneName);
            var old = _active;
            foreach (var go in Runtime.SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray())
                Runtime.DestroyNow(go);
            if (old.IsValid()) sceneUnloaded?.Invoke(old);
            _active = new Scene(sceneName, EngineLoop.sceneOrder.IndexOf(sceneName));
            Time.levelLoadTime = Time.time;
            Runtime.loading++;
            try { EngineLoop.scenes[sceneName](); }
            finally { Runtime.loading--; }
            Runtime.AwakenWaiting();
            activeSceneChanged?.Invoke(old, _active);
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }
    }

    public enum LoadSceneMode { Single, Additive }
}
