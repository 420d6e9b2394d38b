/*
 * Closes a conversation. On entry it clears the shared step count, UI and custom animations, hides
 * the box, advances the story with GoToNextNode and plays the close sound. Later fixed steps read
 * the next active node: with none it routes to exploration or basic interaction, with a text node
 * back to conversation init, and with a choice node to the choice state. Any other node type keeps
 * it here, checking again each step.
 */
using ElreZo.StateMachine;
using StoryNodesTool;
using UnityEngine;
using Services.InputService.Handlers;

public class ConversationEndingState : State
{

    IInteractionHandler _input;
    BasicInteractionTextingState stateMachineMb;
    /// <summary>
    /// Set on the first fixed step and never reset on entry, so only the first run of this instance
    /// skips a step.
    /// </summary>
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
        _input.SetActiveState(false);
        stateMachineMb = _parent as BasicInteractionTextingState;
        stateMachineMb.ResetConversationStep();
        stateMachineMb.GetConversationElements().ResetElemets();
        stateMachineMb.GetConversationElements().closeConversation.SetActive(false);
        StoryNodesExecutionManager.instance.GoToNextNode("");
        stateMachineMb.GetConversationElements().SetParentElementsActive(false);

        stateMachineMb.SetCustomRASTanimation("");
        stateMachineMb.SetCustomNPCanimation("");
        Services.Audio.AudioService.PlaySound("UI_Close", null);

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

        if (StoryNodesExecutionManager.instance.GetCurrentActiveNode() == null)
        {
            // With no node left, the game director's exploration flag decides between free
            // exploration and the interaction menu.
            if (SelectorsManager.GameDirector.isPlayingExplorationState())
            {
                stateMachineMb.GoToExploreState();
                return;
            }
            stateMachineMb.GoToBasicInteractionState();
            return;
        }


        if (StoryNodesExecutionManager.instance.GetCurrentActiveNode().nodeType == "TextNode")
        {
            stateMachineMb.GoToConversationInitState();
            return;
        }

        if (StoryNodesExecutionManager.instance.GetCurrentActiveNode().nodeType == "ChoiceNode")
        {
            stateMachineMb.GoToBasicInteractionChoiceState();
        }
    }
}
