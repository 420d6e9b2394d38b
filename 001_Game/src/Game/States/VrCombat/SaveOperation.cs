/*
 * Saves and loads per-scene VR combat progress in a profile folder, naming each file with the
 * Base64 of the scene name's UTF-8 bytes. When nothing is saved, loading returns one shared
 * fallback state reset to zero waves and not completed. A caller may therefore get back the same
 * object that a later call overwrites.
 */
using System;
using System.Text;
using Game.Save;
using Game.VrCombat;

namespace Game.States.VrCombat
{
    internal static class SaveOperation
    {
        /// <summary>
        /// Read once when the class is first used, so a later profile change does not move this
        /// folder.
        /// </summary>
        private static readonly string SAVE_FOLDER_NAME =
            $"/Story/profile_{GeneralSettings.currentProfile}/VrCombat/";

        private static readonly SceneState _pooledSceneState = new SceneState();

        public static void Perform(string sceneName, int wavesPassed, bool completed)
        {
            RefreshPooledSceneState();

            var sceneState = LoadState(sceneName);
            sceneState.wavesPassed = wavesPassed;
            sceneState.completed = completed;

            GameSaver<Game.VrCombat.VrCombat>.Save(SAVE_FOLDER_NAME, EncodedName(sceneName), sceneState);
        }

        public static SceneState LoadState(string sceneName)
        {
            RefreshPooledSceneState();

            // A scene with no save gets the shared fallback, and its name is set to the requested
            // scene.
            var sceneState = GameSaver<SceneState>.Load(SAVE_FOLDER_NAME, EncodedName(sceneName)) ?? _pooledSceneState;
            sceneState.name = sceneName;

            return sceneState;
        }

        private static string EncodedName(string plainName)
            => Convert.ToBase64String(Encoding.UTF8.GetBytes(plainName));

        private static void RefreshPooledSceneState()
        {
            _pooledSceneState.completed = false;
            _pooledSceneState.wavesPassed = 0;
        }
    }

    [Serializable]
    internal class SceneState
    {
        public string name;
        public int wavesPassed;
        public bool completed;
    }
}
