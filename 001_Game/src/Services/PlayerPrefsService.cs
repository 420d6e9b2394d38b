/*
 * Routes int, float and string preference reads and writes through one IPlayerPrefHandler, chosen
 * from the platform settings. That handler is captured in a static field when the type is first
 * initialized and every method forwards to it. Later calls to DefaultPlayerPrefHandler do not
 * change it.
 */
using Services.Input;
using Services.PlayerPrefsServiceHandlers;

namespace Services
{
    public static class PlayerPrefsService
    {
        /// <summary>
        /// Reads the platform setting on each call, but the field below only calls it once.
        /// </summary>
        public static IPlayerPrefHandler DefaultPlayerPrefHandler() => GeneralSettings.playingPlatform.playerPrefHandler;
        
        /// <summary>
        /// Captured once at type initialization. If resolving the handler throws, every later use
        /// of this class fails with TypeInitializationException.
        /// </summary>
        private static readonly IPlayerPrefHandler _playerPrefHandler = DefaultPlayerPrefHandler();
        
        /// <summary>
        /// The caller always supplies the fallback, so any defaults declared on a concrete handler
        /// are never used through this class.
        /// </summary>
        public static int GetInt(string key, int defaultValue)
            => _playerPrefHandler.GetInt(key, defaultValue);
        
        public static void SetInt(string key, int value)
            => _playerPrefHandler.SetInt(key, value);

        public static float GetFloat(string key, float defaultValue)
            => _playerPrefHandler.GetFloat(key, defaultValue);

        public static void SetFloat(string key, float value)
            => _playerPrefHandler.SetFloat(key, value);

        public static string GetString(string key, string defaultValue)
            => _playerPrefHandler.GetString(key, defaultValue);

        public static void SetString(string key, string value)
            => _playerPrefHandler.SetString(key, value);

    }
}
