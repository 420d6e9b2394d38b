using System.Collections.Generic;

/// <summary>
/// The full save snapshot, serialized with Unity's JsonUtility.
/// </summary>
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
    /// JsonUtility writes only serializable public fields, so Dictionary types cannot be added
    /// here.
    /// </summary>
    public string AsJson()
    {
        return UnityEngine.JsonUtility.ToJson(this);
    }
}
