/*
 * Fills the choice panel whenever a choice node executes. Each option label gets its localized
 * text, and options already picked are greyed out, judged by a profile, scene, node and
 * option-text key looked up in the game status. The same keys are kept in option order and
 * returned by GetKeyOptions.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using StoryNodesTool;
using UnityEngine.Events;

public class ChoiceElementsUI : MonoBehaviour
{
    private readonly List<string> keyOptions = new List<string>(4);

    public TMP_Text[] options;
    public Image[] optionsBox;

    private GameObject parentElementsUI;

    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so the handler runs only while this
        // component exists.
        StoryNodesEventManager.StartListening("ExecutedChoiceNode", SetComponentsForChoice);
        if (parentElementsUI == null) parentElementsUI = transform.Find("ParentElementsUI").gameObject;
        SetParentElementsActive(false);
    }

    public void SetParentElementsActive(bool setBool)
    {
        parentElementsUI.SetActive(setBool);
    }

    public List<string> GetKeyOptions()
    {
        return keyOptions;
    }

    private void SetComponentsForChoice(StoryNodesEvent choiceEvent)
    {
        keyOptions.Clear();
        var nodeOptions = StoryNodesExecutionManager.instance.GetOptionsInChoiceNode();
        var currentNode = StoryNodesExecutionManager.instance.GetCurrentActiveNode().name;
        var currentScene = SaveLoadManager.GetActiveSceneName();

        // All labels are cleared first, so slots beyond this node's option count end up blank.
        foreach (var t in options)
        {
            t.text = string.Empty;
        }

        // The node must not have more options than there are labels, or options[i] is out of
        // range.
        for (var i = 0; i < nodeOptions.Count; i++)
        {
            var optionText = nodeOptions[i];
            options[i].text = LocalizationManager.GetLocalizedValue(optionText);

            // For example, profile P, scene S, node N and option text O give the key "P_S_N_O".
            var uniqueChoiceKey = GeneralSettings.currentProfile + "_" + currentScene + "_" + currentNode + "_" +
                                  optionText;
            keyOptions.Add(uniqueChoiceKey);
            var usedChoices = GeneralSettings.currentGameStatus.usedKeyOptions;
            options[i].color = usedChoices != null && usedChoices.Contains(uniqueChoiceKey)
                ? Color.grey
                : Color.white;
        }

        // A box is shown only behind a non-empty label, so two options in four slots leave boxes 2
        // and 3 off. optionsBox must be at least as long as options.
        for (var i = 0; i < options.Length; i++)
        {
            optionsBox[i].enabled = options[i].text != string.Empty;
        }
    }

    void OnDestroy()
    {
        StoryNodesEventManager.StopListening("ExecutedChoiceNode", SetComponentsForChoice);
    }
}
