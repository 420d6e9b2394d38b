/*
 * Abstracts the target platform behind one interface. It exposes file, player-pref and achievement
 * handlers, flags for the visual options menu, quitting and pausing on focus loss, and a desired
 * language. It also offers a quit call and add and remove methods for application-quit listeners.
 */
using System;
using static Game.Achievements.AchievementsLogic;
using Game.Platforms;

namespace Game.Platforms
{
    public interface IScrapRidersPlatform
    {
        void Initialize();

        IFileHandler fileHandler { get; }
        Services.PlayerPrefsServiceHandlers.IPlayerPrefHandler playerPrefHandler { get; }

        Services.Achievements.IAchievementsHandler achievementsHandler { get; }

        bool ShowVisualOptionsMenu { get; }

        bool AllowToQuitGame { get; }

        bool PauseGameWhenLoseFocus { get; }

        string desiredLanguage { get; }

        void Quit();
        void AddApplicationQuitListener(Action callback);
        void RemoveApplicationQuitListener(Action callback);
    }
}
