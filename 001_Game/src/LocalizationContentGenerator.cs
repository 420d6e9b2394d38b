/*
 * Moves localization text between the active scene, per-language JSON files and CSV sheets under
 * the streaming assets folder. The scene collectors scan fixed root objects of the active scene
 * (NpcGroup, InteractiveElementsGroup, Triggers) and push each name or text into a language file
 * through LocalizationManager.UpdateLanguageData. GenerateCSVFile exports one scene's JSON as two
 * CSV layouts. AddTranslationsFromExcelToCSVInAFile merges a translated sheet from the EXCEL
 * subfolder into the local CSV. GenerateLangKeyValueFilesFromLocalizationFiles splits each local
 * CSV back into one JSON per language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Services.Files;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LocalizationContentGenerator : MonoBehaviour
{
	[SerializeField]
	public string language;
	public bool needCSV = false;
	public string csvFileName;

	private string firstSceneName = "";
	private string lang;
	private TextAsset fileToTranslate = null;
	void Start ()
	{
	}

	public void GenerateTranslationFile (string lang2)
	{		
		this.lang = lang2;
		GeneratorRoutine ();
	}

	public void GenerateCSVFile(string lang, string sceneName)
	{
		var _sceneName = sceneName;
		// An empty scene name falls back to the active scene. With lang "ES" and scene "Town",
		// this reads ES_Town.json and writes Town.csv into both LOCALIZATION_FILES and
		// LOCALIZATION_FILES_DRIVE.
		if (sceneName == "")
		{
			_sceneName = SceneManager.GetActiveScene().name;
		}

		string jsonFileName = lang + "_" + _sceneName;
		string jsonFileNameCSV = "CSV_" + lang + "_" + _sceneName;

		string jsonPath = Application.streamingAssetsPath + "/" + lang + "_" + _sceneName + ".json";
		string csvPath = Application.streamingAssetsPath + "/LOCALIZATION_FILES/" + _sceneName + ".csv";
		string csvPathDrive = Application.streamingAssetsPath + "/LOCALIZATION_FILES_DRIVE/" + _sceneName + ".csv";

		Debug.Log("GENERATING CSV FILE::"+csvPath);
		LocalizationData file = JsonUtility.FromJson<LocalizationData>(FileService.File.ReadAllText(jsonPath, IFileHandler.StorageRegion.STREAMING));

		var csvStringLocal = "Key;Spanish;Context;English;French;Italian;German\n";
		var csvStringDrive = "\"Key\",\"Spanish\",\"Context\",\"English\",\"French\",\"Italian\",\"German\",\n";
		// Local sheet: semicolon-separated, with the JSON value in the Spanish column and the
		// context third. The translation columns are left empty, and fields are written exactly as
		// stored.
		for (int j = 0; j < file.items.Count; j++)
		{
			csvStringLocal += file.items[j].key + ";";
			csvStringLocal += file.items[j].value + ";";
			csvStringLocal += file.items[j].context + ";;;;;\n";
		}

		// Drive sheet: the same columns, but each field is wrapped in double quotes and followed
		// by a comma.
		for (int j = 0; j < file.items.Count; j++)
		{
			csvStringDrive += "\"" + file.items[j].key + "\",";
			csvStringDrive += "\"" + file.items[j].value + "\",";
			csvStringDrive += "\"" + file.items[j].context + "\",\"\",\"\",\"\",\"\",\n";
		}

		// Any existing sheet is deleted and written again in full, so earlier edits in it are not
		// kept.
		if (File.Exists(csvPath))
		{
			File.Delete(csvPath);
			Debug.Log("Deleted file::" + csvPath);
		}

		File.WriteAllText(csvPath, csvStringLocal);

		if (File.Exists(csvPathDrive))
		{
			File.Delete(csvPathDrive);
			Debug.Log("Deleted file::" + csvPathDrive);
		}

		File.WriteAllText(csvPathDrive, csvStringDrive);
		Debug.Log("GENERATED CSV::"+csvPath);

	}

	//looks in all of this projects scenes and compares to the given name
	public string GetScenePathByName(string name)
	{
		//get all scenes in the build settings
		int sceneCount = SceneManager.sceneCountInBuildSettings;
		string[] allScenes = new string[sceneCount];

		string path = "";
		//load all scene paths from build settings into string array

		for (int i = 0; i < sceneCount; i++)
		{
			{
				Scene scene = SceneManager.GetSceneByBuildIndex(i);
				path = SceneUtility.GetScenePathByBuildIndex(i);
			}
			// Compares only the file name without folder or extension: "Assets/Scenes/Town.unity"
			// matches the name "Town", and the full path is returned for the first match in build
			// order.
			string[] t = path.Split(char.Parse("/"));
			string scenePath = t[t.Length - 1].Replace(".unity", "");

			//if given name equals a user defined scenes name, return path
			if (name == scenePath) return path;
		}

		//else throw this error
		Debug.LogError("No scene with name: " + name);
		// An empty string means no scene in the build settings matched.
		return "";
	}

	/// <summary>
	/// For each child of every root object named NpcGroup, takes the first GameCharacter in its
	/// subtree (inactive ones included). Its characterName cut at the first '@' becomes both key
	/// and value, so "Guard@2" is stored as Guard→Guard.
	/// </summary>
	private void GetNpcNames(string file)
	{
		Scene scene = SceneManager.GetActiveScene();

		GameObject[] obj = scene.GetRootGameObjects();
		for (var ndx = 0; ndx < obj.Length; ndx++)
		{
			if (obj[ndx].name == "NpcGroup")
			{
				Transform npcGroup = obj[ndx].transform;

				string sname;
				for (int i = npcGroup.childCount - 1; i >= 0; --i)
				{
					GameCharacter npcProps = npcGroup.GetChild(i).GetComponentInChildren<GameCharacter>(true);
					if (npcProps)
					{
						if (npcProps.characterName.Contains("@"))
						{
							sname = npcProps.characterName.Split('@')[0];
						}
						else
						{
							sname = npcProps.characterName;
						}
						LocalizationManager.UpdateLanguageData(sname, sname, this.language, file);
					}

				}
			}
		}
	}

	/// <summary>
	/// Same scan as GetNpcNames, but over InteractiveElementsGroup children, using
	/// InteractiveElement.id cut at the first '@'.
	/// </summary>
	private void GetInterativeElementsNames(string file)
	{
		Scene scene = SceneManager.GetActiveScene();
		GameObject[] obj = scene.GetRootGameObjects();
		for (var ndx = 0; ndx < obj.Length; ndx++)
		{
			if (obj[ndx].name == "InteractiveElementsGroup")
			{
				Transform interactiveElementsGroup = obj[ndx].transform;

				string sname;
				for (int i = interactiveElementsGroup.childCount - 1; i >= 0; --i)
				{
					InteractiveElement interactiveElement = interactiveElementsGroup.GetChild(i).GetComponentInChildren<InteractiveElement>(true);
					if (interactiveElement)
					{
						if (interactiveElement.id.Contains("@"))
						{
							sname = interactiveElement.id.Split('@')[0];
						}
						else
						{
							sname = interactiveElement.id;
						}
						LocalizationManager.UpdateLanguageData(sname, sname, this.language, file);
					}

				}
			}
		}
	}

	private void GetComments(string file)
	{
		Scene scene = SceneManager.GetActiveScene();
		GameObject[] obj = scene.GetRootGameObjects();

		for (var ndx = 0; ndx < obj.Length; ndx++)
		{
			if (obj[ndx].name == "Triggers")
			{
				Transform trigger_group = obj[ndx].transform;
				if (!trigger_group)
				{
					return;
				}

				for (int i = trigger_group.childCount - 1; i >= 0; --i)
				{
					// Every EffectLaunchComment anywhere under each trigger, inactive ones
					// included, is exported with its GameObject name as key and commentText as
					// value.
					EffectLaunchComment[] comments = trigger_group.GetChild(i).GetComponentsInChildren<EffectLaunchComment>(true);
					for (int j = comments.Length - 1; j >= 0; --j)
					{
						string commentText = comments[j].commentText;
						LocalizationManager.UpdateLanguageData(comments[j].gameObject.name, commentText, this.language, file);
					}
				}
			}
		}
	}
	
	private void GetLocalizableStrings(string file)
	{
		Scene scene = SceneManager.GetActiveScene();
		GameObject[] obj = scene.GetRootGameObjects();

		for (var ndx = 0; ndx < obj.Length; ndx++)
		{
			if (obj[ndx].name == "Triggers")
			{
				Transform trigger_group = obj[ndx].transform;
				if (!trigger_group)
				{
					return;
				}

				for (int i = trigger_group.childCount - 1; i >= 0; --i)
				{
					LocalizableString[] locstrings = trigger_group.GetChild(i).GetComponentsInChildren<LocalizableString>(true);
					for (int j = locstrings.Length - 1; j >= 0; --j)
					{
						// getOriginalText captures the component's current text as the key if the
						// LocalizableString has not done so yet. This applies to objects whose
						// Start and OnEnable have not run.
						string originalText = locstrings[j].getOriginalText();
						string contextText = locstrings[j].gameObject.name;
						// Components whose text is empty are skipped.
						if (originalText != "")
						{
							LocalizationManager.UpdateLanguageData(contextText, originalText, this.language, file);
						}
					}
				}
			}
		}
	}

	private void GeneratorRoutine()
	{
	}

	/// <summary>
	/// Only files directly inside LOCALIZATION_FILES are read, because GetFiles does not descend
	/// into the EXCEL subfolder. Any name containing "meta" is skipped.
	/// </summary>
	public static void GenerateLangKeyValueFilesFromLocalizationFiles()
	{
		Debug.Log("Generating Key-Value files from localization files");
		var directory = new DirectoryInfo(Application.streamingAssetsPath + "/LOCALIZATION_FILES");
		var fileInfos = directory.GetFiles();
		foreach (FileInfo fi in fileInfos)
		{
			var fileName = fi.Name;
			Debug.Log(fileName);
			if (!fileName.Contains("meta"))
			{
				GenerateLangKeyValueFilesFromLocalizationFilesForCurrentScene(fileName);
			}			
		}
	}

	public static void GenerateLangKeyValueFilesFromLocalizationFilesForCurrentScene(string fileName)
	{
		var path = Application.streamingAssetsPath + "/LOCALIZATION_FILES" + "/" + fileName;
		var lines = File.ReadAllLines(path);
		fileName = fileName.Replace(".csv", "");
		// Row 0 is the header. Columns 0 key, 1 Spanish, 3 English, 4 French, 5 Italian and 6
		// German are used; column 2, the context, is not exported. For example, the row
		// "door;Puerta;ctx;Door;Porte;Porta;Tür" in Town.csv adds door→Puerta to ES_Town.json and
		// door→Door to ENG_Town.json. A row with fewer than seven fields throws
		// IndexOutOfRangeException.
		for (int i = 1; i < lines.Length; i++)
		{
			var split = lines[i].Split(new string[] { ";" }, StringSplitOptions.None);

			var key = split[0];
			var text_spanish = split[1];

			LocalizationManager.UpdateLanguageData(key, text_spanish, "ES", fileName);

			var text_english = split[3];

			LocalizationManager.UpdateLanguageData(key, text_english, "ENG", fileName);

			var text_french = split[4];

			LocalizationManager.UpdateLanguageData(key, text_french, "FR", fileName);

			var text_italian = split[5];

			LocalizationManager.UpdateLanguageData(key, text_italian, "IT", fileName);

			var text_german = split[6];

			LocalizationManager.UpdateLanguageData(key, text_german, "DE", fileName);
		}
	}

	public void ImportFromExcelFolderToCSVFiles()
	{
		Debug.Log("IMporting values from EXCEL FILES");
		
		var directory = new DirectoryInfo(Application.streamingAssetsPath + "/LOCALIZATION_FILES/EXCEL");
		var fileInfos = directory.GetFiles();
		foreach (FileInfo fi in fileInfos)
		{
			var fileName = fi.Name;
			// Takes each .csv in the EXCEL subfolder that shares its name with a local CSV in
			// LOCALIZATION_FILES.
			if (!fileName.Contains("meta") && fileName.Contains(".csv"))
			{
				AddTranslationsFromExcelToCSVInAFile(fileName);
			}
		}
		
	}


	public void AddTranslationsFromExcelToCSVInAFile(string fileName)
	{
		Debug.Log("PROCESSING: "+fileName);
		var pathExcel = Application.streamingAssetsPath + "/LOCALIZATION_FILES/EXCEL";
		var path = Application.streamingAssetsPath + "/LOCALIZATION_FILES";

		var linesExcel = File.ReadAllLines(pathExcel + "/" + fileName);
		var lines = File.ReadAllLines(path + "/" + fileName);
		string modifiedContent = "";		
		// Rows are paired by position, not by key: row i of the Excel sheet supplies the
		// translations for row i of the local CSV, whose key is kept. The Excel layout has Spanish
		// at column 2, then English, French, Italian and German, with the context at column 7, so
		// each paired Excel row needs eight fields. Local rows beyond the Excel sheet get empty
		// translations and keep only their key and local Spanish text.
		for (int i = 0; i < lines.Length; i++)
		{
			string[] splitExcel;
			var split = lines[i].Split(new string[] { ";" }, StringSplitOptions.None);
			if (i >= 0 && i < linesExcel.Length)
			{
				splitExcel = linesExcel[i].Split(new string[] { ";" }, StringSplitOptions.None);
			}
			else splitExcel = new string[] { split[0], split[1], "", "", "", "", "", "" };
			
			// The local header is copied unchanged.
			if (i == 0)
			{
				modifiedContent += lines[i]+"\n";
			}
			else
			{
				//split[0] KEY
				var key = CheckFirstAndLastChar(split[0]);
				var text_spanish = CheckFirstAndLastChar(splitExcel[2]);
				var original = CheckFirstAndLastChar(split[1]);

				// An empty Excel Spanish cell keeps the Spanish text already in the local CSV.
				if (text_spanish == string.Empty)
				{
					text_spanish = CheckFirstAndLastChar(split[1]);
				}

				var text_english = CheckFirstAndLastChar(splitExcel[3]);

				var text_french = CheckFirstAndLastChar(splitExcel[4]);
				
				var text_italian = CheckFirstAndLastChar(splitExcel[5]);
				var text_german = CheckFirstAndLastChar(splitExcel[6]);
				string context = CheckFirstAndLastChar(splitExcel[7]);

				// Writes key;Spanish;context;English;French;Italian;German plus a trailing
				// semicolon, the column order that
				// GenerateLangKeyValueFilesFromLocalizationFilesForCurrentScene reads.
				modifiedContent += key + ";";
				modifiedContent += text_spanish + ";";

				modifiedContent += context + ";";

				modifiedContent += text_english + ";";

				modifiedContent += text_french + ";";
				modifiedContent += text_italian + ";";
				modifiedContent += text_german + ";";
				modifiedContent += "\n";
			}
		}
		if (File.Exists(path + "/" + fileName))
		{
			File.Delete(path + "/" + fileName);
			Debug.Log("Deleted file::" + path + "/" + fileName);
		}

		File.WriteAllText(path + "/" + fileName, modifiedContent);
		Debug.Log("UPDATED file::" + path + "/" + fileName);
	}

	/// <summary>
	/// Strips at most one double quote from each end: "\"Hola\"" and "\"Hola" both give Hola. A
	/// lone "\"" counts as quoted on both ends and becomes empty through the Math.Max guard.
	/// </summary>
	private string CheckFirstAndLastChar(string value)
	{
		string newValue = value;
		if (value == string.Empty) return value;
		if (value[0] == '"' && value[value.Length - 1] == '"')
		{
			newValue = value.Substring(1, Math.Max(0, value.Length - 2));
		}
		else if (value[0] == '"' && value[value.Length - 1] != '"')
		{
			newValue = value.Remove(0, 1);
		}
		else if (value[0] != '"' && value[value.Length - 1] == '"')
		{
			newValue = value.Remove(value.Length - 1);
		}
		return newValue;
	}
}
