/*
 * Sets up the game on the PC platform in two stages that run once on their own. Before the first
 * scene loads, it stores and starts the platform, spawns the input manager,
 * controller-disconnected UI, auto-save warning UI and a background camera, then applies the saved
 * vsync and fullscreen choices. After the first scene loads, it starts the audio service, plays
 * the start music and applies the three saved volumes. The public getters and setters are also
 * used at runtime, and a setter only writes to player prefs when asked to.
 */
using Game.Platforms.PC;
using Services.Audio;
using UnityEngine;

namespace Game.Initialization
{
    public static class GamePropertiesInitializer
    {
        public const int GAME_PARAMETER_DISABLED = 0;
        public const int GAME_PARAMETER_ENABLED = 1;
        
        private const string LOG_PREFIX = "[GAME_PROPERTIES_INITIALIZER]";

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void InitializeGamePlatform()
        {
            // The platform is stored in GeneralSettings before its Initialize call, so anything
            // reached from Initialize that reads GeneralSettings.playingPlatform already finds it.
            var pcPlatform = new PcPlatform(true);
            GeneralSettings.playingPlatform = pcPlatform;
            pcPlatform.Initialize();

            InstantiateRewiredInputManager();
            InstantiateControllerDisconnectedUI();
            InitializeAutoSaveWarningUI();
            InitializeClearCamera();

            LogMessage("Initializing video parameters");

            // With nothing saved, vsync starts disabled and fullscreen enabled. The setters get
            // false, so applying saved values at startup never writes them back to prefs.
            InitializeVideoGameParameter(GameParameter.VIDEO_VSYNC_ENABLED, SetVsyncEnabled, GAME_PARAMETER_DISABLED);
            InitializeVideoGameParameter(GameParameter.VIDEO_FULL_SCREEN, SetFullScreenEnabledMode, GAME_PARAMETER_ENABLED);

            LogMessage("Video parameters initialized");
        }

        /// <summary>
        /// AfterSceneLoad runs after the BeforeSceneLoad method and after the first scene is
        /// loaded, so audio starts once the platform, input and video setup have finished.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        public static void InitializeAudioParameters()
        {
            LogMessage("Initializing Audio Service");
            AudioService.Initialize();
            const string soundName = "MUS_GameStart";
            var playingID = AudioService.PlaySound(soundName);
            LogMessage($"Initialized Audio Service, {soundName} id: {playingID}");

            LogMessage("Initializing Audio parameters");
            
            InitializeAudioGameParameter(GameParameter.AUDIO_MASTER_VOLUME);
            InitializeAudioGameParameter(GameParameter.AUDIO_SFX_VOLUME);
            InitializeAudioGameParameter(GameParameter.AUDIO_MUSIC_VOLUME);

            LogMessage("Audio parameters initialized");
        }
        
        private static void InstantiateRewiredInputManager()
        {
            // The prefab is loaded by name from a Resources folder. The instance is renamed to
            // drop the "(Clone)" suffix Unity adds.
            var rewiredInputManager = Resources.Load<GameObject>("Rewired Input Manager");
            var gameObject = Object.Instantiate(rewiredInputManager);
            gameObject.name = "Rewired Input Manager";
        }

        private static void InstantiateControllerDisconnectedUI()
        {
            var controllerDisconnectedUI = Resources.Load<GameObject>("ControllerDisconnectedUI");
            var gameObject = Object.Instantiate(controllerDisconnectedUI, Vector3.zero, Quaternion.identity);
            gameObject.name = "ControllerDisconnectedUI";
        }

        private static void InitializeAutoSaveWarningUI()
        {
            var autoSaveWarning = Resources.Load<GameObject>("AutoSaveWarnUI");
            var gameObject = Object.Instantiate(autoSaveWarning, Vector3.zero, Quaternion.identity);
            gameObject.name = "AutoSaveWarnUI";
        }

        /// <summary>
        /// The camera renders nothing (culling mask 0) and only clears to solid black. At depth
        /// -999 it draws before cameras with a higher depth, so black shows where no other camera
        /// draws. It survives scene loads.
        /// </summary>
        private static void InitializeClearCamera()
        {
            GameObject objectAux = new GameObject("ClearCamera");
            objectAux.AddComponent<Camera>();
            Camera cameraAux = objectAux.GetComponent<Camera>();
            cameraAux.orthographic = true;
            cameraAux.clearFlags = CameraClearFlags.SolidColor;
            cameraAux.backgroundColor = Color.black;
            cameraAux.depth = -999;
            cameraAux.cullingMask = 0;
            objectAux.tag = "Untagged";
            Object.DontDestroyOnLoad(objectAux);
        }

        private static void InitializeAudioGameParameter(GameParameter gameParameter)
        {
            // Volumes default to 100 when no pref is stored. The pref key is the enum member's
            // name, e.g. "AUDIO_MASTER_VOLUME".
            var value = Services.PlayerPrefsService.GetFloat(gameParameter.ToString(), 100f);
            string audioParamName = GetAudioEngineParamName(gameParameter);
            AudioService.SetParameterFor(audioParamName, value);
        }
        
        /// <summary>
        /// The value always goes to the audio engine. Passing false for updateValueInPrefs changes
        /// the engine only and leaves the stored pref as it was.
        /// </summary>
        public static void SetAudioParameter(GameParameter parameter, float value, bool updateValueInPrefs = true)
        {
            string audioEngineParamName = GetAudioEngineParamName(parameter);
            AudioService.SetParameterFor(audioEngineParamName, value);

            if (updateValueInPrefs)
            {
                Services.PlayerPrefsService.SetFloat(parameter.ToString(), value);
            }
        }

        /// <summary>
        /// Reads the live engine value, not the stored pref.
        /// </summary>
        public static float GetAudioParameterValue(GameParameter parameter)
        {
            return AudioService.GetParameter(GetAudioEngineParamName(parameter));
        }

        /// <summary>
        /// Only the three volume parameters have engine names. Any other parameter yields an empty
        /// string, which callers pass on to the audio service unchanged.
        /// </summary>
        private static string GetAudioEngineParamName(GameParameter gameParameter)
        {
            string result;

            switch (gameParameter)
            {
                case GameParameter.AUDIO_MASTER_VOLUME:
                    result = "Volume_MasterAudioBus";
                    break;
                case GameParameter.AUDIO_MUSIC_VOLUME:
                    result = "Volume_MusicBus";
                    break;
                case GameParameter.AUDIO_SFX_VOLUME:
                    result = "Volume_SFXBus";
                    break;
                default:
                    result = string.Empty;
                    break;
            }

            return result;
        }

        private static void InitializeVideoGameParameter(GameParameter gameParameter,
            System.Action<bool, bool> setValueMethod, int defaultValue)
        {
            int value = Services.PlayerPrefsService.GetInt(gameParameter.ToString(), defaultValue);
            // Only a stored 1 counts as enabled. Any other number, such as 2, reads as disabled.
            var enabled = value == GAME_PARAMETER_ENABLED;
            setValueMethod(enabled, false);
        }

        public static bool GetVsyncIsEnabled()
        {
            // Reports enabled only for a vSyncCount of exactly 1. A count of 2 set elsewhere reads
            // as disabled.
            return QualitySettings.vSyncCount == 1;
        }

        public static void SetVsyncEnabled(bool enabled, bool updateValueInPrefs = true)
        {
            QualitySettings.vSyncCount = enabled ? 1 : 0;

            if (updateValueInPrefs)
            {
                Services.PlayerPrefsService.SetInt(GameParameter.VIDEO_VSYNC_ENABLED.ToString(), enabled ? GAME_PARAMETER_ENABLED : GAME_PARAMETER_DISABLED);
            }
        }

        public static bool GetFullScreenModeIsEnabled()
        {
            return Screen.fullScreen;
        }

        public static void SetFullScreenEnabledMode(bool enabled, bool updateValueInPrefs = true)
        {
            Screen.fullScreen = enabled;

            var screenMode = enabled ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
            Screen.fullScreenMode = screenMode;

            // Fullscreen keeps the display's current resolution in FullScreenWindow mode. Windowed
            // mode always switches to a fixed 1280x720 window.
            if (enabled)
            {
                Resolution currentResolution = Screen.currentResolution;
                Screen.SetResolution(currentResolution.width, currentResolution.height, screenMode);
            }
            else
            {
                Screen.SetResolution(1280, 720, screenMode);
            }

            if (updateValueInPrefs)
            {
                Services.PlayerPrefsService.SetInt(GameParameter.VIDEO_FULL_SCREEN.ToString(), enabled ? GAME_PARAMETER_ENABLED : GAME_PARAMETER_DISABLED);
            }
        }

        private static void LogMessage(string message)
        {
            // Rich-text color tags make the prefix orange in the Unity console.
            const string format = "<color=orange>{0}</color> {1}";
            Debug.LogFormat(format, LOG_PREFIX, message);
        }
    }
}
