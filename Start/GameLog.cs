using Game.Initialization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    /// <summary>
    /// Prints what the game's start path does that it does not log itself, read from the game's
    /// own state after each frame: each scene loaded, and the volumes, vsync and full screen as
    /// GamePropertiesInitializer reads them back, whenever they change.
    /// </summary>
    public class GameLog : MonoBehaviour
    {
        static readonly GameParameter[] volumes = { GameParameter.AUDIO_MASTER_VOLUME, GameParameter.AUDIO_MUSIC_VOLUME, GameParameter.AUDIO_SFX_VOLUME };
        string _settings;

        /// <summary>Adds the log to the scene being built, once: it survives scene loads.</summary>
        public static void Follow()
        {
            if (FindObjectOfType<GameLog>()) return;
            DontDestroyOnLoad(new GameObject("GameLog").AddComponent<GameLog>().gameObject);
        }

        void Awake() { SceneManager.sceneLoaded += Loaded; }
        void OnDestroy() { SceneManager.sceneLoaded -= Loaded; }
        static void Loaded(Scene scene, LoadSceneMode mode) { System.Console.WriteLine("[Start] scene loaded: " + scene.name); }

        void LateUpdate()
        {
            string settings = "";
            foreach (var volume in volumes) settings += volume + "=" + GamePropertiesInitializer.GetAudioParameterValue(volume) + " ";
            settings += "VSYNC=" + GamePropertiesInitializer.GetVsyncIsEnabled() + " FULL_SCREEN=" + GamePropertiesInitializer.GetFullScreenModeIsEnabled();
            if (settings != _settings) System.Console.WriteLine("[Start] settings: " + settings);
            _settings = settings;
        }
    }
}
