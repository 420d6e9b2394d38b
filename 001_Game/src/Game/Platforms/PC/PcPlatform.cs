/*
 * Returns fixed handlers for files and player prefs and picks the achievements handler when
 * Initialize runs. It sends both an explicit Quit and an application-driven quit through one
 * handler, so registered quit listeners run once.
 */
using System;
using Services.Achievements;
using Services.Files;
using Services.PlayerPrefsServiceHandlers;
using Game.Steam;
using UnityEngine;

namespace Game.Platforms.PC
{
    /// <summary>
    /// Desktop platform: native player prefs, the system file handler, Steam achievements (in-game
    /// ones without Steam) and quitting the app.
    /// </summary>
    public class PcPlatform : IScrapRidersPlatform
    {
        private readonly NativePlayerPref _nativePlayerPref = new NativePlayerPref();
        private readonly SystemFileHandler _systemFileHandler = new SystemFileHandler();
        private Action _applicationQuitCallbacks;

        public PcPlatform(bool pauseGameWhenLoseFocus = true)
        {
            PauseGameWhenLoseFocus = pauseGameWhenLoseFocus;
        }

        public IFileHandler fileHandler => _systemFileHandler;
        public IPlayerPrefHandler playerPrefHandler => _nativePlayerPref;
        /// <summary>
        /// Null until Initialize has run.
        /// </summary>
        public IAchievementsHandler achievementsHandler { get; private set; }
        public bool ShowVisualOptionsMenu => true;
        public bool AllowToQuitGame => true;
        public bool PauseGameWhenLoseFocus { get; }

        /// <summary>
        /// English, Unknown and every language not listed map to "ENG"; for example Portuguese
        /// yields "ENG" through the final return.
        /// </summary>
        public string desiredLanguage
        {
            get
            {
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.English:
                        return "ENG";
                    case SystemLanguage.French:
                        return "FR";
                    case SystemLanguage.German:
                        return "DE";
                    case SystemLanguage.Italian:
                        return "IT";
                    case SystemLanguage.Spanish:
                        return "ES";
                    case SystemLanguage.Unknown:
                        return "ENG";
                }

                return "ENG";
            }
        }

        public void Initialize()
        {
            // The Steam script object is created before the achievements handler; without Steam the
            // achievements are kept in game.
            new GameObject("SteamScript").AddComponent<SteamScript>();
            // Steam achievements are used only when SteamManager reports itself initialized;
            // otherwise the in-game handler object is created.
            achievementsHandler = SteamManager.Initialized
                ? new GameObject("SteamStatsAndAchievements").AddComponent<SteamStatsAndAchievements>()
                : (IAchievementsHandler)new GameObject(Game.Achievements.InGameAchievements.GameObjectName).AddComponent<Game.Achievements.InGameAchievements>();
            Application.wantsToQuit += OnApplicationWantsToQuit;
        }

        /// <summary>
        /// Runs the listeners itself and clears them; the handler has already removed itself from
        /// wantsToQuit, so Application.Quit does not run them a second time.
        /// </summary>
        public void Quit()
        {
            OnApplicationWantsToQuit();
            _applicationQuitCallbacks = null;
            Application.Quit();
        }

        public void AddApplicationQuitListener(Action callback)
        {
            _applicationQuitCallbacks += callback;
        }

        public void RemoveApplicationQuitListener(Action callback)
        {
            _applicationQuitCallbacks -= callback;
        }

        /// <summary>
        /// Unsubscribes before invoking so a later wantsToQuit does not repeat the listeners, and
        /// returns true so quitting is never blocked.
        /// </summary>
        private bool OnApplicationWantsToQuit()
        {
            Application.wantsToQuit -= OnApplicationWantsToQuit;
            _applicationQuitCallbacks?.Invoke();
            return true;
        }
    }
}
