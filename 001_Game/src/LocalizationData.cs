/*
 * Serializable shape of one language JSON file, with linear key lookups over its items.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LocalizationData
{
	public string fileName;
	public List<LocalizationItem> items;

	public bool ContainsKey(string key)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].key == key) return true;
		}

		return false;
	}

	public int KeyIndex(string key)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].key == key)
			{
				return i;
			}
		}

		// Returns 0 both for a missing key and for a key held by the first item.
		return 0;
	}

}
