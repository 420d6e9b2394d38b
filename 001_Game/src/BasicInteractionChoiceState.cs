/*
 * Shows the dialogue choice panel and turns a numbered option press into a story-node selection.
 * Entering enables the choice input handler and opens the panel. Fixed updates poll the four
 * option buttons and start a coroutine that records the option's key, pulses its button, passes
 * the chosen index to StoryNodesExecutionManager and hides the panel. After a short wait the
 * coroutine routes by the next active node: none returns to exploring, a text node goes to the
 * texting state, and another choice node restarts the sequence in place.
 */
using UnityEngine;
using Services.InputService.Handlers;
using Services.Audio;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using StoryNodesTool;

public class BasicInteractionChoiceState : ElreZo.StateMachine.State
{
    private ChoiceElementsUI choiceElements;
    private ChoiceHandler _input;
    private float customTime = 0; //In this state, control how much pass since the player arrived to the state.
    private bool isSelecting = false;

    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        _input = Services.Input.InputService.HandlerForChoice;
        // The handler stays off outside this state; PerformEnter and PerformExit toggle it.
        _input.SetActiveState(false);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        _input.SetActiveState(true);
        StartChoiceSequence();
    }

    public override void PerformExit()
    {
        base.PerformExit();
        _input.SetActiveState(false);
    }

    private void StartChoiceSequence()
    {
        // Restarting stops any running selection coroutine and re-arms both the 0.5 s input delay
        // and the single-selection guard.
        StopAllCoroutines();
        customTime = 0;
        isSelecting = false;
        ChoiceRoutine();
    }

    /// <summary>
    /// Input is ignored for the first 0.5 s after entering, so the press that opened the choice
    /// can't select an option. Only one selection is applied until the choice sequence restarts.
    /// </summary>
    public override void PerformFixedUpdate()
    {
        customTime += Time.deltaTime;
        if (customTime > 0.5f)
        {
            if (_input.option1PressedDown)
            {
                // If several options are down in one step, the first coroutine sets isSelecting
                // before its first yield, so the later ones do nothing.
                StartCoroutine(SelectChoiceRoutine(0));
            }
            if (_input.option2PressedDown)
            {
                StartCoroutine(SelectChoiceRoutine(1));
            }
            if (_input.option3PressedDown)
            {
                StartCoroutine(SelectChoiceRoutine(2));
            }

            if (_input.option4PressedDown)
            {
                StartCoroutine(SelectChoiceRoutine(3));
            }
        }
    }

    private void ChoiceRoutine()
    {
        choiceElements = SelectorsManager.ChoiceElementsUI;
        choiceElements.SetParentElementsActive(true);
    }

    System.Collections.IEnumerator SelectChoiceRoutine(int selectedOption)
    {
        // An option whose text is empty cannot be picked.
        if (choiceElements.options[selectedOption].text != "" && !isSelecting)
        {
            isSelecting = true;
            Services.Audio.AudioService.PlaySound(AudioEvents.SELECTED_CHOICE);
            string keyOptionSelected = choiceElements.GetKeyOptions()[selectedOption];
            // The key is recorded only once, and nothing is recorded when the list is null.
            if (GeneralSettings.currentGameStatus.usedKeyOptions != null)
            {
                if (!GeneralSettings.currentGameStatus.usedKeyOptions.Contains(keyOptionSelected))
                {
                    GeneralSettings.currentGameStatus.usedKeyOptions.Add(keyOptionSelected);
                }
            }
            choiceElements.options[selectedOption].gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            yield return new WaitForSeconds(0.1f);
            choiceElements.options[selectedOption].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            yield return new WaitForSeconds(0.1f);
            StoryNodesExecutionManager.instance.SelectOptionInChoiceNode(selectedOption);
            choiceElements.SetParentElementsActive(false);
            yield return new WaitForSeconds(0.2f);
            // The parent must be a BasicinteractionStateMachine or the casts below throw. A node
            // type other than TextNode or ChoiceNode leaves isSelecting set, so further presses
            // are ignored.
            if (StoryNodesExecutionManager.instance.GetCurrentActiveNode() == null)
            {
                ((BasicinteractionStateMachine)_parent).GoToExploreState();
            } else
            { 
                if (StoryNodesExecutionManager.instance.GetCurrentActiveNode().nodeType == "TextNode")
                {
                    ((BasicinteractionStateMachine)_parent).GoToBasicInteractionTextingState();
                }
                else if (StoryNodesExecutionManager.instance.GetCurrentActiveNode().nodeType == "ChoiceNode")
                {
                    this.StartChoiceSequence();
                }
            }
        }
    }
    /// <summary>
    /// Sound event name played when an option is picked.
    /// </summary>
    public class AudioEvents
    {
        public const string SELECTED_CHOICE = "UI_Select";
    }
}
