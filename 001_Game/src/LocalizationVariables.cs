/*
 * Name-value pair; GetLocalizedValue replaces each occurrence of the name in the resolved text
 * with the value.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationVariables
{
    public string variableName;
    public string variableValue;
}
