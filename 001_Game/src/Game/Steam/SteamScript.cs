/*
 * Keeps one persistent Steam helper alive across scenes, pauses the game while the Steam overlay
 * is open, and opens the game's store page. Awake destroys any second instance; OnEnable registers
 * the overlay callback only when Steam is initialized. OpenGameSteamPage uses the overlay when
 * Steam is running and the system browser otherwise.
 */
using Steamworks;
using UnityEngine;

namespace Game.Steam
{
    public class SteamScript : MonoBehaviour
    {
        public const string GameObjectName = "SteamScript";

        private const uint AppId = 0;

        public static SteamScript instance;

        /// <summary>
        /// Static so the static overlay callback can restore the value it saved.
        /// </summary>
        private static float _previousTimeScale;
        private CGameID m_GameID;

        protected Callback<GameOverlayActivated_t> _onGameOverlayActivated;

        private void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void OnEnable()
        {
            Debug.Log("Steam Script OnEnable method");
            if (!SteamManager.Initialized)
                return;

            m_GameID = new CGameID(SteamUtils.GetAppID());
            _onGameOverlayActivated =
                Callback<GameOverlayActivated_t>.Create(new Callback<GameOverlayActivated_t>.DispatchDelegate(
                    OnGameOverlayActivated));
        }

        private void Update()
        {
            if (!SteamManager.Initialized)
            {
            }
        }

        public static void OpenGameSteamPage()
        {
            if (SteamManager.Initialized)
            {
                OpenGamePageUsingOverlay();
                return;
            }

            OpenGamePageUsingWebBrowser();
        }

        private static void OpenGamePageUsingOverlay()
        {
            SteamFriends.ActivateGameOverlayToStore(new AppId_t(AppId),
                EOverlayToStoreFlag.k_EOverlayToStoreFlag_None);
        }

        private static void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
        {
            // Opening saves the current time scale and freezes time; closing restores it. With a
            // time scale of 1, open stores 1 and sets 0, close sets 1 again.
            if (pCallback.m_bActive != 0)
            {
                _previousTimeScale = Time.timeScale;
                Time.timeScale = 0;
                Debug.Log("Steam Overlay has been activated");
            }
            else
            {
                Time.timeScale = _previousTimeScale;
                Debug.Log("Steam Overlay has been closed");
            }
        }

        private static void OpenGamePageUsingWebBrowser()
        {
            // The store app id is formatted into the page address opened with Application.OpenURL.
            Application.OpenURL(string.Format("https://store.steampowered.com/app/{0}/Scrap_Riders",
                AppId));
        }
    }
}
