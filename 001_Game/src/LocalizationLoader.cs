/*
 * Singleton component that fills LocalizationManager on Start, then sets IsLoaded and posts
 * "Scene_Localized_Labels_Loaded". It loads the shared files, the names in filesToLoad and finally
 * the active scene's file, each prefixed with the current language. LoadLocalizedText keeps the
 * first value for a key, so files loaded earlier win on duplicate keys.
 */
using Game.Common.Helpers;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LocalizationLoader : MonoBehaviour
{
    public string[] filesToLoad;

    public static LocalizationLoader instance;

    bool _loaded = false;

    void Awake()
    {
        // A second loader destroys its whole GameObject, not only this component.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    public static bool IsLoaded { get { return instance && instance._loaded; } }
    
    /// <summary>
    /// Clears the static reference when a play session starts, so an instance from an earlier
    /// session is not reused.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void Cleanup()
    {
        instance = null;
    }

    void Start()
    {
		LoadFiles ();
	}

    public void LoadFiles()
    {
        // With currentLanguage "ENG" this loads ENG_common, ENG_combat_common, ENG_OptionsMenu and
        // ENG_quests before the listed and scene files.
        LocalizationManager.LoadLocalizedText(GeneralSettings.currentLanguage+"_common");
        LocalizationManager.LoadLocalizedText(GeneralSettings.currentLanguage + "_combat_common");
        LocalizationManager.LoadLocalizedText(GeneralSettings.currentLanguage + "_OptionsMenu");
        LocalizationManager.LoadLocalizedText(GeneralSettings.currentLanguage + "_quests");
		foreach (var file in filesToLoad) {
			LocalizationManager.LoadLocalizedText(GeneralSettings.currentLanguage + "_" + file);
		}
		LocalizationManager.LoadLocalizedText(GeneralSettings.currentLanguage + "_" + SceneManager.GetActiveScene().name);
	
		_loaded = true;

		// notify!
		Outriders.Events.EventQueue.instance.NotifyEventAsync("Scene_Localized_Labels_Loaded", null);
	}

}
