/*
 * Stores story variables by name, keeping every value as text and converting it on read. Callers
 * reach the single instance through the static instance property, which falls back to a scene
 * search. SetVariable replaces an entry, AddVariable inserts one, and the typed getters create an
 * entry for an unknown name.
 */
using UnityEngine;
using StoryNodesTool;
using System.Collections.Generic;
using System;

public class StoryNodesVariables : MonoBehaviour
{
    /// <summary>
    /// Set removes double quotes from both keys and values before storing.
    /// </summary>
    public Dictionary<string, string> storyNodesVariables = new Dictionary<string, string>();

    private static StoryNodesVariables _instance;

    /// <summary>
    /// Unity's implicit bool check treats a destroyed instance as missing, so the property searches
    /// the scene again; it returns null if no instance exists.
    /// </summary>
    public static StoryNodesVariables instance
    {
        get
        {
            if (_instance)
            {
                return _instance;
            }
            _instance = FindObjectOfType<StoryNodesVariables>();

            return _instance;
        }
    }

    /// <summary>
    /// The first instance to wake keeps the slot, and later ones do not replace it.
    /// </summary>
    void Awake()
    {
        if (!_instance)
        {
            _instance = this;
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void SetVariable(string varName, int varValue)
    {
        if (storyNodesVariables.ContainsKey(varName.Replace("\"", "")))
        {
            storyNodesVariables.Remove(varName.Replace("\"", ""));
        }

        // The key is checked and stored without its quotes, so a quoted name replaces the
        // unquoted entry.
        AddVariable(varName.Replace("\"", ""), varValue.ToString().Replace("\"", ""));

    }
    public void SetVariable(string varName, float varValue)
    {
        if (storyNodesVariables.ContainsKey(varName.Replace("\"", "")))
        {
            storyNodesVariables.Remove(varName.Replace("\"", ""));
        }

        AddVariable(varName.Replace("\"", ""), varValue.ToString().Replace("\"", ""));

    }
    public void SetVariable(string varName, string varValue)
    {
        if (storyNodesVariables.ContainsKey(varName.Replace("\"", "")))
        {
            storyNodesVariables.Remove(varName.Replace("\"", ""));
        }

        AddVariable(varName.Replace("\"", ""), varValue.Replace("\"", ""));

    }


    /// <summary>
    /// Dictionary.Add throws if the name is already present, so these methods need an absent name;
    /// SetVariable removes the old entry first for that reason.
    /// </summary>
    public void AddVariable(string varName, int varValue)
    {
        storyNodesVariables.Add(varName, varValue.ToString().Replace("\"", ""));
    }
    public void AddVariable(string varName, float varValue)
    {
        storyNodesVariables.Add(varName, varValue.ToString().Replace("\"", ""));

    }
    public void AddVariable(string varName, string varValue)
    {
        // An empty value is stored as "0", so a variable created empty reads back as 0 from the
        // numeric getters.
        if (varValue == "") { storyNodesVariables.Add(varName, "0"); }
        else
        {
            storyNodesVariables.Add(varName, varValue.Replace("\"", ""));
        }
    }



    /// <summary>
    /// An unknown name stores "0" and returns 0. Stored text that does not parse logs an error and
    /// returns 0, leaving the entry unchanged. Names are looked up as given, without removing
    /// quotes.
    /// </summary>
    public int GetVariableInt(string varName)
    {
        int varValue;
        string stringValue;
        if (storyNodesVariables.TryGetValue(varName, out stringValue))
        {
            if (Int32.TryParse(stringValue.Replace("\"", ""), out varValue))
            {
                return varValue;
            }
            else
            {
                Debug.LogError("There has been an error trying to get the variable: " + varName);
                varValue = 0;
            }
        }
        else
        {
            varValue = 0;
            Debug.Log("New to memory:" + varName + ":::" + stringValue);
            AddVariable(varName, varValue);
        }
        return varValue;

    }
    public float GetVariableFloat(string varName)
    {
        float varValue;
        string stringValue;
        if (storyNodesVariables.TryGetValue(varName, out stringValue))
        {
            if (Single.TryParse(stringValue.Replace("\"", ""), out varValue))
            {
                return varValue;
            }
            else
            {
                Debug.LogError("There has been an error trying to get the variable: " + varName);
                varValue = 0;
            }
        }
        else
        {
            varValue = 0;
            AddVariable(varName, varValue);
        }
        return varValue;


    }
    /// <summary>
    /// For an unknown name, AddVariable stores "0" but this call returns "", so the next read of
    /// the same name returns "0".
    /// </summary>
    public string GetVariableString(string varName)
    {
        string varValue;
        if (storyNodesVariables.TryGetValue(varName, out varValue))
        {
            if (varValue.ToString() != null)
            {
                return varValue.ToString();
            }
            else
            {
                Debug.LogError("There has been an error trying to get the variable: " + varName);
                return "ERROR";
            }
        }
        else
        {
            AddVariable(varName, "");
            return "";
        }
    }
}
