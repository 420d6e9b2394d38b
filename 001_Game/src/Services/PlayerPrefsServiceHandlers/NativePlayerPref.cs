/*
 * Implements the preference handler by forwarding each int, float and string get or set directly
 * to Unity's PlayerPrefs. Unity returns the given default when a key is missing, and keeps writes
 * in memory until PlayerPrefs.Save or application quit.
 */
using UnityEngine;

namespace Services.PlayerPrefsServiceHandlers
{
    public class NativePlayerPref : IPlayerPrefHandler
    {
        /// <summary>
        /// The 0 defaults only apply when the call goes through this class's own type. Calls
        /// through IPlayerPrefHandler use the defaults declared on the interface, if any.
        /// </summary>
        public int GetInt(string key, int defaultValue = 0)
            => PlayerPrefs.GetInt(key, defaultValue);

        /// <summary>
        /// Overwrites any existing value for the key. It does not force a write to disk.
        /// </summary>
        public void SetInt(string key, int value)
            => PlayerPrefs.SetInt(key, value);

        public float GetFloat(string key, float defaultValue = 0)
            => PlayerPrefs.GetFloat(key, defaultValue);

        public void SetFloat(string key, float value)
            => PlayerPrefs.SetFloat(key, value);
        
        public string GetString(string key, string defaultValue)
            => PlayerPrefs.GetString(key, defaultValue);

        public void SetString(string key, string value)
            => PlayerPrefs.SetString(key, value);
    }
}
