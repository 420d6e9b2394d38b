/*
 * Holds one process-wide key-to-text table that language JSON files are merged into, and answers
 * text lookups from it. LoadLocalizedText reads files from the streaming storage region through
 * FileService. UpdateLanguageData is the writing side used by the content tools, and it edits the
 * JSON on disk through System.IO.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Services.Files;
using UnityEngine;

public static class LocalizationManager
{
    /// <summary>
    /// Shared by every loader; only Init empties it, otherwise entries accumulate across loads.
    /// </summary>
    private static readonly Dictionary<string, string> loadLocalizedText = new Dictionary<string, string>();
    
    private const IFileHandler.StorageRegion STORAGE_REGION = IFileHandler.StorageRegion.STREAMING;

    public static readonly string LocalizationFolderPath = FileService.GetBasePath(STORAGE_REGION);

    public static void Init()
    {
        loadLocalizedText.Clear();
    }

    public static void LoadLocalizedText (string fileName)
    {
        // fileName has no extension: "ENG_common" becomes "/ENG_common.json". A missing file is
        // only logged.
        string fullPath = "/"+fileName + ".json";

        if (FileService.File.Exists (fullPath, IFileHandler.StorageRegion.STREAMING)) {
            LocalizationData data = JsonUtility.FromJson<LocalizationData> (FileService.File.ReadAllText (fullPath, IFileHandler.StorageRegion.STREAMING));
            data.fileName = fileName;
            foreach (LocalizationItem item in data.items) {
                // A key already present keeps its first value, and later files cannot override it.
                if (!loadLocalizedText.ContainsKey (item.key)) {
                    loadLocalizedText.Add (item.key, item.value);
                }
            }
            Debug.Log ("Data loaded from: " + fullPath + " , dictionary contains: " + loadLocalizedText.Count + " entries");
        } else {
            Game.Common.Helpers.DevelopmentLog.Log ("Cannot find file!"+fullPath);
        }
    }

    public static void TouchFile (string fileName)
    {
        string fullPath = "/"+fileName + ".json";
        if (FileService.File.Exists (fullPath, IFileHandler.StorageRegion.STREAMING)) {
            Debug.Log ("File " + fullPath + " already exists");
            return;
        }

        var fileCreator = FileService.File.CreateText(fullPath);
        // Writes a minimal LocalizationData JSON with one sample item; an existing file is left
        // untouched.
        fileCreator.Write("{\r\n\"fileName\": \"\",\r\n\"items\": [\r\n  {\r\n    \"key\": \"a_key\",\r\n    \"value\": \"a_value\"\r\n  }\r\n]\r\n}");
        fileCreator.Commit();

        Debug.Log(fullPath + " created");
    }

    public static string GetLocalizedValue(string key)
    {
        // Backslashes are removed and anything from the first '@' on is ignored, so "door@2" looks
        // up "door". A missing key, an empty value or a value equal to the key returns the
        // argument unchanged. Otherwise a literal "\n" in the value becomes <br>.
        string result = key;
        string key_aux = key.Replace(@"\", "");
        if (key_aux.Contains("@"))
        {
            key_aux = key_aux.Split('@')[0];
        }
        if (loadLocalizedText.ContainsKey(key_aux)&&loadLocalizedText[key_aux] != "")
		{
			if (key_aux != loadLocalizedText[key_aux]) {
                result = loadLocalizedText[key_aux];
                result = result.Replace("\\n", "<br>");
            }
            
        } else {
            Debug.LogWarning ("Key " + key_aux + " not found in any localization file");
        }

        return result;
    }

    public static string GetLocalizedValue(string key, List<LocalizationVariables> variables)
    {
        string key_aux = key.Replace(@"\", "");
        // Resolves the text first, then replaces every occurrence of each variableName in list
        // order.
        string result = GetLocalizedValue(key_aux);
        if (key_aux.Contains("@"))
        {
            key_aux = key_aux.Split('@')[0];
        }
        for(int i = 0; i < variables.Count; i++)
        {
            result = result.Replace(variables[i].variableName, variables[i].variableValue);
			result = result.Replace("\\n", "<br>");
		}
        return result;
    }

    /// <summary>
    /// Adds a key to the in-memory table and to the language file (lang_file.json under the
    /// streaming assets), which it writes back.
    /// </summary>
    public static void UpdateLanguageData(string key, string value, string lang, string file)
    {

        LocalizationData newValues = new LocalizationData();
        LocalizationItem newItem = new LocalizationItem();
        List<LocalizationItem> localizationItems= new List<LocalizationItem>();
        newItem.key = key;
        newItem.value = value;
        
		string fileName = lang + "_" + file;		
        string jsonPath = Application.streamingAssetsPath + "/" + lang + "_" + file + ".json";
        if (File.Exists(jsonPath))
        {
			string jsonString = File.ReadAllText(jsonPath);
			newValues = JsonUtility.FromJson<LocalizationData>(jsonString);
		}
		else
		{
			newValues.items = localizationItems;
			newValues.fileName = fileName;
		}

		// A new key is appended, and every item of the file not yet in the in-memory table is
		// added to it as well.
		if (!newValues.ContainsKey(key))
		{
			newValues.items.Add(newItem);

			if (!string.IsNullOrEmpty(jsonPath))
			{
				for (int i = 0; i < newValues.items.Count; i++)
				{
					if (!loadLocalizedText.ContainsKey(newValues.items[i].key))
					{
						loadLocalizedText.Add(newValues.items[i].key, newValues.items[i].value);
						Debug.LogWarning("ADDED " + newValues.items[i].key+" => "+ newValues.items[i].value);
					}
					
				}
			}
		}
		else
		{
			// An existing key is removed and appended again with the new value, unless it sits at
			// index 0, where it keeps its old value because KeyIndex also returns 0 for missing
			// keys. The in-memory table is not updated in this branch.
			int index = newValues.KeyIndex(key);
			if (index != 0)
			{
				newValues.items.RemoveAt(index);
				newValues.items.Add(newItem);
			}
		}
		// The whole file is rewritten on every call.
		File.WriteAllText(jsonPath, JsonUtility.ToJson(newValues));
	}
}
