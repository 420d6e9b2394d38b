/*
 * Loads a JSON table of control strings keyed by name from streaming storage and returns the entry
 * for GeneralSettings.currentPlatform. Init must run before lookups. It rescans the connected
 * joysticks on every call but loads the table only once. Keys not in the table come back
 * unchanged, so callers can pass any text through GetGamePadString.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

[System.Serializable]
public class GamePadStringItem
{
    public string key;
    public string valueXbox;
    public string valuePs4;
    public string valueSwitch;
    public string valuePc;
}

[System.Serializable]
public class GamePadStringsData
{
    public List<GamePadStringItem> gamePadStringsItems;
}


public static class GamePadStringManager {

	/// <summary>
	/// Holds one entry per key; Add throws if the JSON repeats a key.
	/// </summary>
	static readonly Dictionary<string, GamePadStringItem> loadGamePadText = new Dictionary<string, GamePadStringItem>();
    
    static IList<Joystick> Joysticks;

    static bool _initialized;

    public static void Init()
    {
        InitializeControllers();

        // Controller detection runs before this check, so the platform is refreshed even when the
        // table is already loaded.
        if (_initialized) return; 

        if (Services.Files.FileService.File.Exists("/gamePadStrings.json", IFileHandler.StorageRegion.STREAMING))
        {
            var dataString = Services.Files.FileService.File.ReadAllText("/gamePadStrings.json", IFileHandler.StorageRegion.STREAMING);
            GamePadStringsData data = JsonUtility.FromJson<GamePadStringsData>(dataString);

            foreach (var item in data.gamePadStringsItems)
            {
                loadGamePadText.Add(item.key, item);
            }
            Debug.Log("Data loaded for game pad, dictionary contains: " + loadGamePadText.Count + " entries");
        }
        else
        {
            // The flag below is still set when the file is missing, so later calls don't retry and
            // every lookup returns its key.
            Debug.LogError("Cannot find file!");
        }
        
        _initialized = true;
    }

    static void InitializeControllers()
    {
        Joysticks = ReInput.controllers.Joysticks;

        foreach (var controller in Joysticks)
        {
            var controllerName = controller.name;

            // Any joystick whose name contains "XInput" sets the platform; nothing here sets it
            // back.
            if (controllerName.Contains("XInput"))
            {
                GeneralSettings.currentPlatform = GeneralSettings.Platform.XBOX;
            }
        }
    }

    public static string GetGamePadString(string keyString)
    {
        if (!loadGamePadText.ContainsKey(keyString))
        {
            return keyString;
        }

        string possibleReturnString;

        // An empty PC value returns empty on every platform, before the platform is checked.
        if (loadGamePadText[keyString].valuePc == string.Empty)
        {
            return string.Empty;
        }

        switch (GeneralSettings.currentPlatform)
        {
            case GeneralSettings.Platform.PC:
                possibleReturnString = loadGamePadText[keyString].valuePc;
                break;
            case GeneralSettings.Platform.XBOX:
                possibleReturnString = loadGamePadText[keyString].valueXbox;
                break;
            case GeneralSettings.Platform.PS4:
                possibleReturnString = loadGamePadText[keyString].valuePs4;
                break;
            case GeneralSettings.Platform.N_SWITCH:
                possibleReturnString = loadGamePadText[keyString].valueSwitch;
                break;
            // An unrecognized platform string returns the key itself.
            default:
                possibleReturnString = keyString;
                break;
        }
        return possibleReturnString;
    }
}
