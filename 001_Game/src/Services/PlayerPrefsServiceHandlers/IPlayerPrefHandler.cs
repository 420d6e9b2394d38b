/*
 * Contract for storing and reading int, float and string settings by string key, where each getter
 * takes an optional default value of its own type.
 */
namespace Services.PlayerPrefsServiceHandlers
{
    public interface IPlayerPrefHandler 
    {
        int GetInt(string key, int defaultValue = 0);
        void SetInt(string key, int value);
        
        float GetFloat(string key, float defaultValue = 0.0f);
        void SetFloat(string key, float value);

        string GetString(string key, string defaultValue = "");
        void SetString(string key, string value);
    }
}
