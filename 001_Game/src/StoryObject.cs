/*
 * Serializable link from a scene object to a story line, with a minimum and a maximum value.
 */
using UnityEngine;
using Rewired;

[System.Serializable]
public class StoryObject
{
    public GameObject myObject;
    public string storyLine;
    public int minValue;
    public int maxValue;

}
