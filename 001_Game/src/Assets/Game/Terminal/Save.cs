/*
 * Holds the save record of the terminal in use in one static field and writes it through
 * GameSaver, with the terminal name as the file key under a per-profile folder. LoadForTerminal
 * must run first, since every other read or write uses the record it sets. When no save exists, it
 * starts a fresh record. Marking the terminal hacked or adding a newly opened file writes to disk
 * at once.
 */
using System.Collections.Generic;
using Game.Save;
using UnityEngine;

namespace Assets.Game.Terminal
{
	public static class Save
	{
		/// <summary>
		/// Built once, when the class is first used, from the profile that is current at that
		/// moment.
		/// </summary>
		private static readonly string SAVE_FOLDER_NAME = "/Story/profile_" + GeneralSettings.currentProfile + "/TerminalSaveData/";
		private static TerminalSave _save;
		internal static string GenericSavePath => GameSaver<TerminalSave>.GetGenericSavePath(SAVE_FOLDER_NAME);

		internal static void LoadForTerminal(string terminalName)
		{
			var save = GameSaver<TerminalSave>.Load(SAVE_FOLDER_NAME, terminalName);
			if (save == null)
			{
				save = new TerminalSave();
				save.name = terminalName;
			}

			_save = save;
		}

		internal static void SaveAsHacked(string terminalName)
		{
			_save.hacked = true;
			PerformSave(terminalName);
		}

		internal static void AddOpenedFile(string terminalName, string fileName)
		{
			// A file already in the list is neither added again nor saved, so the list holds no
			// duplicates.
			if (IsFileOpenedBefore(fileName))
			{
				return;
			}

			_save.openedFiles.Add(fileName);
			PerformSave(terminalName);
		}

		internal static bool IsFileOpenedBefore(string fileName)
		{
			return _save.openedFiles.Contains(fileName);
		}

		internal static bool IsHacked(string terminalName)
		{
			return _save.hacked;
		}

		public static void DeleteSaveForTerminal(string terminalName)
		{
			GameSaver<TerminalSave>.DeleteSaveFile(SAVE_FOLDER_NAME, terminalName);
		}

		internal static void ClearSavedGames()
		{
			GameSaver<TerminalSave>.DeleteAllSavesFromCategory(SAVE_FOLDER_NAME);
		}

		private static void PerformSave(string terminalName)
		{
			GameSaver<TerminalSave>.Save(SAVE_FOLDER_NAME, terminalName, _save);
		}

		[System.Serializable]
		private class TerminalSave
		{
			public string name;
			public bool hacked = false;
			public List<string> openedFiles = new List<string>();
		}
	}
}
