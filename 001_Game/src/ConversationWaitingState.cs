/*
 * Waits for the player after a chunk of text has been written: entry counts the chunk, enables
 * input and shows the close control. On a touch release it ends the conversation once every chunk
 * has been shown; otherwise it plays the next-text sound and writes the next chunk.
 */
using ElreZo.StateMachine;
using StoryNodesTool;
using UnityEngine;
using Services.InputService.Handlers;

public class ConversationWaitingState : State
{

    IInteractionHandler _input;
    BasicInteractionTextingState stateMachineMb;
    private bool first = false;
    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        _input = Services.Input.InputService.HandlerForInteraction;
        _input.SetActiveState(false);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        // Reset on each entry, so presses are read only from the second fixed step after entering.
        first = false;
        _input.SetActiveState(true);
        stateMachineMb = _parent as BasicInteractionTextingState;
        stateMachineMb.NextConversationStep();
        stateMachineMb.GetConversationElements().closeConversation.SetActive(true);
    }

    public override void PerformExit()
    {
        base.PerformExit();
        _input.SetActiveState(false);
    }

    public override void PerformFixedUpdate()
    {
        base.PerformFixedUpdate();
        if (!first)
        {
            first = true;
            return;
        }

        if (_input.touchPressedUp)
        {
            // With three chunks, the third entry raises the step count to 3, which equals Count
            // and ends the conversation.
            if (stateMachineMb.GetConversationSteps() == stateMachineMb.GetProcessedString().Count)
            {
                stateMachineMb.GoToConversationEndingState();
            }
            else {
                Services.Audio.AudioService.PlaySound("UI_Text_Next", null);
                stateMachineMb.GoToConversationWritingState();
            }
        }
    }
}
