/*
 * Saves and loads the current game status for each profile through the generic GameSaver, in a
 * folder derived from GeneralSettings.currentProfile. Loading sets the current profile first, so
 * the folder path and later saves point at that profile. Saving records the active scene unless it
 * is one of the menu scenes, so the stored scene stays the last other scene.
 */
using UnityEngine;

public static class SaveLoadManager
{
    private const string LOG_PREFIX = "[SAVE_LOAD_MANAGER]";
    
    /// <summary>
    /// Recomputed on each access; for example, profile 2 gives /Story/profile_2.
    /// </summary>
    private static string SAVE_FOLDER_NAME => $"/Story/profile_{GeneralSettings.currentProfile}";

    private const string SAVE_FILE_NAME = "currentStatus";

    private static CurrentGameStatus my_status => GeneralSettings.currentGameStatus;

    private static string ProfileSavedFilePath => Game.Save.GameSaver<CurrentGameStatus>.GetGenericSavePath(SAVE_FOLDER_NAME);

    public static string GetActiveSceneName()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    public static void LoadFromProfile(int profileNumber)
    {
        GeneralSettings.currentProfile = profileNumber;

        if (Game.Save.GameSaver<CurrentGameStatus>.SaveExists(SAVE_FOLDER_NAME, SAVE_FILE_NAME))
        {
            GeneralSettings.currentGameStatus = LoadCurrentStatusFromFile();
        }
        else
        {
            // When no save exists, currentGameStatus keeps whatever it held before.
            LogWarning("There is no savedGames json file in: " + ProfileSavedFilePath);
        }
    }

    public static bool ThereIsAnySavedDataInCurrentProfile(int profileNumber)
    {
        return Game.Save.GameSaver<CurrentGameStatus>.SaveExists(SAVE_FOLDER_NAME, SAVE_FILE_NAME);
    }

    public static void SaveCurrentStatusToFile()
    {
        // The main menu, title and terminal scenes leave active_scene unchanged.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "MainMenu" 
            && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "ScrapRidersTitle"   
            && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Terminal")
        {
            GeneralSettings.currentGameStatus.active_scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        }

        // GeneralSettings.currentGameStatus must be set beforehand; it is saved as it stands.
        Game.Save.GameSaver<CurrentGameStatus>.Save(SAVE_FOLDER_NAME, SAVE_FILE_NAME, my_status);
        LogDebug("Saved in file " + my_status.AsJson());
    }

    private static CurrentGameStatus LoadCurrentStatusFromFile()
    {
        var currentStatus = Game.Save.GameSaver<CurrentGameStatus>.Load(SAVE_FOLDER_NAME, SAVE_FILE_NAME);
        LogDebug("Loaded from " + ProfileSavedFilePath);

        return currentStatus;
    }

    static void LogDebug(string content)
    {
        Debug.Log($"<color=green>{LOG_PREFIX}</color> {content}");
    }

    static void LogWarning(string content)
    {
        Debug.LogWarning(($"<color=orange>{LOG_PREFIX}</color> {content}"));
    }

}
