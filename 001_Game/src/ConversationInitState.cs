/*
 * Opens the conversation box for the current text node. After entry it waits each fixed step until
 * the conversation UI reports ready. On the first ready step it reads the speaker and text and
 * moves the UI under the speaker's UIParent child. It also splits the text into chunks for the
 * writing state, shows the speaker name in upper case and collapses the box to zero scale.
 * Following steps grow the box back to the scale captured at entry over speedboxDuration, then
 * hand over to the writing state.
 */
using System.Collections.Generic;
using ElreZo.StateMachine;
using StoryNodesTool;
using UnityEngine.Events;
using UnityEngine;
using Services.InputService.Handlers;

public class ConversationInitState : State
{

    private string customRastAnimation = "";
    IInteractionHandler _input;
    private BasicInteractionTextingState stateMachineMb;
    private string stringToWrite = "";
    private bool eventCustoAnimationExecuted = false;

    private bool init;
    /// <summary>
    /// Accumulates only during the grow animation and is reset to zero when it finishes, not on
    /// entry.
    /// </summary>
    private float elapsedTime;
    // Tiempo en segundos que tardará el speedbox en aparecer del todo
    private float speedboxDuration = 0.13f;
    private Vector3 desiredSize = Vector3.zero;

    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        _input = Services.Input.InputService.HandlerForInteraction;
        _input.SetActiveState(false);
        StoryNodesEventManager.StartListening("RastCustomAnimation", RastCustomAnimationExecuted);
    }

    /// <summary>
    /// Stores the animation name only for sender Rast, but sets the flag for any sender.
    /// </summary>
    void RastCustomAnimationExecuted(StoryNodesEvent actionNodeEvent)
    {
        if (actionNodeEvent.sender == "Rast")
            customRastAnimation = actionNodeEvent.eventInfo as string;

        eventCustoAnimationExecuted = true;
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        _input.SetActiveState(false);
        stateMachineMb = _parent as BasicInteractionTextingState;

      
        // Captured before the box is collapsed to zero, so this is the size the grow animation
        // returns to.
        desiredSize = stateMachineMb.GetConversationElements().transform.localScale;

        init = false;

        SelectorsManager.InteractionElementsUI.SetParentElementsActive(false);
       
        stateMachineMb.SetConversationElements(SelectorsManager.ConversationElementsUI);

    }

    public override void PerformExit()
    {
        base.PerformExit();
        _input.SetActiveState(false);
    }

    public override void PerformFixedUpdate()
    {
        base.PerformFixedUpdate();


        if (!stateMachineMb.GetConversationElements().ConversationElementsReady())
        {
            return;
        }
        if (!init)
        {
            stateMachineMb.ResetConversationStep();

            stateMachineMb.SetStringSpeaker(stateMachineMb.GetConversationElements().GetSpeakerString());
            stateMachineMb.SetRawStringSpeaker(stateMachineMb.GetConversationElements().GetRawSpeakerString());

            SetParentForConversationUi(stateMachineMb.GetConversationElements().GetRawSpeakerString(), stateMachineMb);
            // If the speaker is not found, SetParentForConversationUi has already requested the
            // ending state; returning here keeps init false.
            if (SelectorsManager.GetGameCharacterByName(stateMachineMb.GetConversationElements().GetRawSpeakerString()) == null)
            {
                return;
            }

            stateMachineMb.SetProcessedString(PreprocessStringToWrite());

            stringToWrite = stateMachineMb.GetConversationElements().GetConversationString();


            // Rebuilt after stringToWrite is read from the UI; this result replaces the one set
            // above, which was built from the previous text.
            stateMachineMb.SetProcessedString(PreprocessStringToWrite());

            stateMachineMb.SetConversationSteps(0);

            stateMachineMb.GetConversationElements().speakerText.text = stateMachineMb.GetStringSpeaker().ToUpper();
            stateMachineMb.GetConversationElements().SetParentElementsActive(true);

            Services.Audio.AudioService.PlaySound("UI_OpenDialog", null);

            stateMachineMb.GetConversationElements().transform.localScale = Vector3.zero;
            stateMachineMb.GetConversationElements().conversationText.text = "";

            init = true;
            return;
        }

        if (init) // Speedbox Anim
        {
            // Inside FixedUpdate, Unity's Time.deltaTime equals the fixed step; with 0.02 s and a
            // 0.13 s duration the percentage passes 1 on the seventh step (0.14 / 0.13), and
            // Vector3.Lerp clamps it to the full size.
            elapsedTime += Time.deltaTime;
            float elapsedPercentage = elapsedTime / speedboxDuration;
            stateMachineMb.GetConversationElements().transform.localScale = Vector3.Lerp(Vector3.zero, desiredSize, elapsedPercentage);

            if (elapsedPercentage >= 1)
            {
                init = false;
                elapsedTime = 0;
                stateMachineMb.GoToConversationWritingState();
            }
        }
    }

    #region AuxFunctions

    #region SetIcons

    /// <summary>
    /// Looks the speaker up by name; if none is found it logs an error and moves to the ending
    /// state, otherwise it passes the speaker's UIParent child to UIscreenPosition to place the
    /// conversation UI.
    /// </summary>
    private static void SetParentForConversationUi(string characterSpeaker, BasicInteractionTextingState stateMachineMb)
    {
        Debug.Log("SetParentForConversationUi:" + characterSpeaker);
        if (SelectorsManager.GetGameCharacterByName(characterSpeaker) == null)
        {
            Debug.LogError("### Error searching: " +characterSpeaker + " ###");
            stateMachineMb.GoToConversationEndingState();
            return;
        }
        var aux = SelectorsManager.GetGameCharacterByName(characterSpeaker).transform.Find("UIParent").gameObject;
        SelectorsManager.ConversationElementsUI.GetComponent<UIscreenPosition>().SetParentPosition(aux);
    }
    #endregion

    /// <summary>
    /// Splits stringToWrite into display chunks after turning newlines into spaces and trimming. A
    /// chunk ends after a comma, question mark or exclamation mark once it holds 25 or more
    /// characters, or else after a space once it holds 40 or more. The delimiter stays in the
    /// chunk, so the next chunk can start with a space. For example, a comma at the 30th character
    /// closes a chunk there, but one at the 10th does not. Leftover text becomes the last chunk,
    /// and empty text gives an empty list.
    /// </summary>
    private List<string> PreprocessStringToWrite()
    {
        List<string> resultText = new List<string>();
        stringToWrite = stringToWrite.Replace("\n", " ");
        stringToWrite = stringToWrite.Trim();

        string writeData = "";

        int length = 0;
        for (int i = 0; i < stringToWrite.Length; i++)
        {
            writeData += stringToWrite[i];
            length += 1;
            if (length >= 25 && (stringToWrite[i].Equals(',') || stringToWrite[i].Equals('?') || stringToWrite[i].Equals('!')))
            {
                if (writeData != "")
                    resultText.Add(writeData);
                writeData = "";
                length = 0;
            }
            else 
            {
                if (length < 40 || !stringToWrite[i].Equals(' '))
                {
                    continue;
                }
                if (writeData != "")
                    resultText.Add(writeData);
                writeData = "";
                length = 0;
            }
        }

        if (writeData != "")
            resultText.Add(writeData);

        return resultText;
    }

    #endregion

    void OnDestroy()
    {
        StoryNodesEventManager.StopListening("RastCustomAnimation", RastCustomAnimationExecuted);
    }
}
