/*
 * Holds global game settings and the serializable save state, and moves story variables between
 * the save state's list and the live story variable dictionary. The save state keeps variables as
 * a list of name/value pairs so JsonUtility can write them. VariablesFromListToDictionary pushes
 * that list into StoryNodesVariables after loading, and VariablesFromDictionaryToList copies the
 * dictionary back into the list before saving. The language is read from and written to player
 * prefs through the active platform, so playingPlatform must be set before currentLanguage is
 * used.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Name/value pair kept in a list, because JsonUtility does not serialize dictionaries.
/// </summary>
[System.Serializable]
public class StoryNodesVariablesDictionary
{
    public string varName;
    public string varValue;
}


public class GeneralSettings : MonoBehaviour
{
    public static class Platform
    {
        public const string PC = "PC";
        public const string XBOX = "Xbox";
        public const string PS4 = "Ps4";
        public const string N_SWITCH = "Switch";
    }

    public static class SupportedLanguages
    {
        public const string English = "ENG";
        public const string Spanish = "ES";
        public const string French = "FR";
        public const string German = "DE";
        public const string Italian = "IT";
    }

    public const string DEFAULT_LANGUAGE = SupportedLanguages.English;
    public const string LANGUAGE_KEY = "ScrapRiders_Language";

    /// <summary>
    /// Starts as PC; GamePadStringManager changes it when it finds an XInput controller.
    /// </summary>
    public static string currentPlatform = GeneralSettings.Platform.PC;

    public static CurrentGameStatus currentGameStatus;
    public static Game.Platforms.IScrapRidersPlatform playingPlatform;
    public static int currentProfile = 1;

    public static bool storyStepInit = false;
    public static bool profileLoaded = false;

    /// <summary>
    /// When nothing is stored under LANGUAGE_KEY, the getter returns the platform's desired
    /// language.
    /// </summary>
    public static string currentLanguage
    {
        get
        {
            var lang = playingPlatform.playerPrefHandler.GetString(LANGUAGE_KEY,  playingPlatform.desiredLanguage);
            return lang;
        }
        set
        {
            playingPlatform.playerPrefHandler.SetString(LANGUAGE_KEY, value);
        }
    }

    /// <summary>
    /// Entries are applied in list order, so for a repeated name SetVariable receives the later
    /// value last.
    /// </summary>
    public static void VariablesFromListToDictionary()
    {
        foreach (var variable in currentGameStatus.playerStoryNodesVariables)
        {
            StoryNodesVariables.instance.SetVariable(variable.varName, variable.varValue);
        }
    } 

    public static void VariablesFromDictionaryToList()
    {
        if (!StoryNodesVariables.instance || StoryNodesVariables.instance.storyNodesVariables == null) return;

        foreach (var varName in StoryNodesVariables.instance.storyNodesVariables.Keys)
        {
            // Names containing "function" are skipped and never written into the save list.
            if (varName.Contains("function")) continue;

            var varValue = StoryNodesVariables.instance.storyNodesVariables[varName];

            var wasChanged = false;

            // Every list entry with a matching name is updated, not just the first one.
            foreach (var currentVariable in currentGameStatus.playerStoryNodesVariables)
            {
                if (currentVariable.varName != varName) continue;
                
                currentVariable.varValue = varValue;
                wasChanged = true;
            }

            // Names not yet in the list are appended, so the list only grows; entries no longer in
            // the dictionary stay in it.
            if (!wasChanged)
            {
                var newVariable = new StoryNodesVariablesDictionary {varName = varName, varValue = varValue};
                currentGameStatus.playerStoryNodesVariables.Add(newVariable);
            }
        }
    }
}

[System.Serializable]
public class CurrentGameStatus
{
	public StorySteps story_steps;
    public string active_scene;
	[UnityEngine.SerializeField]
	public CurrentInventory playerInventory;
    public List<StoryNodesVariablesDictionary> playerStoryNodesVariables;
    public List<string> usedKeyOptions;

    /// <summary>
    /// Serializes the whole status with JsonUtility; SaveLoadManager logs this after saving.
    /// </summary>
    public string AsJson()
    {
        return UnityEngine.JsonUtility.ToJson(this);
    }
}
