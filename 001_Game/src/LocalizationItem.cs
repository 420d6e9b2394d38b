/*
 * Serializable key-to-text entry of a language file, with an optional context note.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationItem
{
	public string key;
	public string value;
	public string context = "";
}
