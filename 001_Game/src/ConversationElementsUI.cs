/*
 * Holds the text and speaker of the latest executed text node for the conversation states to read.
 * The literal "null" marks each of the three fields as unset. They are filled when a text node
 * event arrives and reset whenever this component is disabled, so ConversationElementsReady is
 * true only after such an event since the last disable.
 */
using UnityEngine;
using UnityEngine.UI;
using StoryNodesTool;

public class ConversationElementsUI : MonoBehaviour
{
    private const string EMPTY = "null";
    
    private string conversationString = EMPTY;
    private string characterSpeaker = EMPTY;
    private string rawSpeaker = EMPTY;

    public Text conversationText;
    public Text speakerText;
    public GameObject closeConversation;
    public GameObject parentElementsUI;

    public string GetConversationString()
    {
        return conversationString;
    }

    public string GetSpeakerString()
    {
        return characterSpeaker;
    }

    public string GetRawSpeakerString()
    {
        return rawSpeaker;
    }

	void Start()
	{
		StoryNodesEventManager.StartListening("ExecutedTextNode", SetComponentsForText);
        if (parentElementsUI == null) parentElementsUI = transform.Find("ParentElementsUI").gameObject;
        SetParentElementsActive(false);
	}

    /// <summary>
    /// Hides the close-conversation object each time this component is enabled.
    /// </summary>
    private void OnEnable()
    {
        closeConversation.SetActive(false);
    }

    void OnDisable()
    {
        ResetElemets();
    }

    public void ResetElemets()
    {
        conversationString = EMPTY;
        rawSpeaker = EMPTY;
        characterSpeaker = EMPTY;
    }

    /// <summary>
    /// True only if the text, raw speaker and localized speaker have all been set since the last
    /// reset.
    /// </summary>
    public bool ConversationElementsReady()
    {
        return conversationString != EMPTY && rawSpeaker != EMPTY && characterSpeaker != EMPTY;
    }

    public void SetParentElementsActive(bool isActive)
    {
        parentElementsUI.SetActive(isActive);
    }

    void SetComponentsForText(StoryNodesEvent textEvent)
    {
        // The event info is expected to be a StoryNodesTextInfo; with any other type the cast
        // gives null and the next line throws.
        var textInfo = textEvent.eventInfo as StoryNodesTextInfo;
        conversationString = LocalizationManager.GetLocalizedValue(textInfo.text);
        rawSpeaker = textInfo.speaker;
        // Only the part before the first '@' is localized for display, while rawSpeaker keeps the
        // whole string; "A@b" shows the localized "A", and a name without '@' is used whole.
        var aux = rawSpeaker.Split('@');
        Debug.Log("*********" + aux[0]);
        characterSpeaker = LocalizationManager.GetLocalizedValue(aux[0]);
    }
    

    void OnDestroy()
    {
        StoryNodesEventManager.StopListening("ExecutedTextNode", SetComponentsForText);
    }
}
