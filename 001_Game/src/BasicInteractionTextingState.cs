/*
 * Runs the texting sub-machine of an interaction and holds the conversation data its child states
 * share: speaker names, the text split into chunks, the count of chunks shown, custom animation
 * names and the conversation UI. Child states read and change this data through the getters and
 * setters, and move among themselves with the GoToConversation methods. The other GoTo methods ask
 * the parent BasicinteractionStateMachine to leave texting. Entering enables interaction input,
 * plays the idle clip, hides the interaction menu and starts the initial child; exiting disables
 * input again.
 */
using System.Collections.Generic;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.SpriteAnimations;
using Services.InputService.Handlers;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.Events;

public class BasicInteractionTextingState : StateMachineMB, IConfigurable<GameCharacter>, IConfigurable<SpriteAnimator>, IConfigurable<IClipAnimator>
{
    /// <summary>
    /// Child state entered by name on every PerformEnter.
    /// </summary>
    public State initialState;

    /// <summary>
    /// Custom animation names; the Rast one is filled from story events and both are cleared by the
    /// ending state.
    /// </summary>
    string customNPCanimation = "";
    string customRASTanimation = "";

    string stringSpeaker = "";
    string rawStringSpeaker = "";

    /// <summary>
    /// Text chunks written one at a time; the waiting state ends the conversation when
    /// conversationSteps reaches its Count.
    /// </summary>
    List<string> processedString = new List<string>();
    private ConversationElementsUI conversationElements;

    /// <summary>
    /// Number of chunks shown so far, reset to 0 by the init and ending states and raised by one on
    /// each waiting-state entry.
    /// </summary>
    private int conversationSteps = 0;
    private IClipAnimator _clipAnimator;
    private IClip _idleClip;

    #region GetSetters
    public string GetCustomRASTanimation()
    {
        return customRASTanimation;
    }
    public string GetCustomNPCanimation()
    {
        return customNPCanimation;
    }
    public string GetStringSpeaker()
    {
        return stringSpeaker;
    }
    public string GetRawStringSpeaker()
    {
        return rawStringSpeaker;
    }
    public List<string> GetProcessedString()
    {
        return processedString;
    }
    /// <summary>
    /// Re-reads the UI from SelectorsManager on every call, so a value passed to
    /// SetConversationElements is replaced at the next get.
    /// </summary>
    public ConversationElementsUI GetConversationElements()
    {
        conversationElements = SelectorsManager.ConversationElementsUI;
        return conversationElements;
    }
    public int GetConversationSteps()
    {
        return conversationSteps;
    }
    public IClipAnimator GetClipAnimator()
    {
        return _clipAnimator;
    }

    public void SetCustomRASTanimation(string name)
    {
        customRASTanimation = name;
    }
    public void SetCustomNPCanimation(string name)
    {
        customNPCanimation = name;
    }
    public void SetStringSpeaker(string name)
    {
        stringSpeaker = name;
    }
    public void SetRawStringSpeaker(string name)
    {
        rawStringSpeaker = name;
    }
    /// <summary>
    /// Stores the list reference itself, so later changes to the caller's list show here.
    /// </summary>
    public void SetProcessedString(List<string> text)
    {
        processedString = text;
    }

    public void SetConversationElements(ConversationElementsUI convElems)
    {
        conversationElements = convElems;
    }
    public void SetConversationSteps(int step)
    {
        conversationSteps = step;
    }
    public void NextConversationStep()
    {
        conversationSteps += 1;
    }
    public void ResetConversationStep()
    {
        conversationSteps = 0;
    }

    #endregion

    protected override void Start()
    {
        base.Start();
        StoryNodesEventManager.StartListening("RastCustomAnimation", RastCustomAnimationExecuted);
    }

    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        Services.Input.InputService.HandlerForInteraction.SetActiveState(false);
    }

    /// <summary>
    /// Caches the clip named Idle1 for PerformEnter, so this must run before the state is entered.
    /// </summary>
    public void Configure(IClipAnimator dependency)
    {
        _clipAnimator = dependency;
        _idleClip = _clipAnimator.GetClipByName("Idle1");
        this.ConfigureHierarchy(dependency);
    }

    public void Configure(GameCharacter dependency)
    {
        this.ConfigureHierarchy(dependency);
    }

    public void Configure(SpriteAnimator dependency)
    {
        this.ConfigureHierarchy(dependency);
    }

    /// <summary>
    /// Input enabled here is disabled again in PerformExit; the child machine restarts from
    /// initialState on every entry, with an empty bundle.
    /// </summary>
    public override void PerformEnter(DataBundle bundle)
    {
       
        DataBundle auxBundle = new DataBundle();
        Services.Input.InputService.HandlerForInteraction.SetActiveState(true);
        _clipAnimator.PlayAnimation(_idleClip, 0, -1.0f, false);
        SelectorsManager.InteractionElementsUI.SetParentElementsActive(false);
       

        SetCurrentState(initialState.name, auxBundle, true);
    }

    /// <summary>
    /// Parent-level transitions; these rely on the parent being a BasicinteractionStateMachine.
    /// </summary>
    public void GoToExploreState()
    {
        var stateMachineMb = _parent as BasicinteractionStateMachine;
        stateMachineMb.GoToExploreState();
    }

    public void GoToBasicInteractionChoiceState()
    {
        var stateMachineMb = _parent as BasicinteractionStateMachine;
        stateMachineMb.GoToBasicInteractionChoiceState();
    }

    public void GoToBasicInteractionState()
    {
        var stateMachineMb = _parent as BasicinteractionStateMachine;
        stateMachineMb.GoToBasicInteractionState();
    }

    /// <summary>
    /// Child transitions by name; each string must match the name of a child state.
    /// </summary>
    public void GoToConversationInitState()
    {
        SetCurrentState("ConversationInitState");
    }

    public void GoToConversationWritingState()
    {
        SetCurrentState("ConversationWritingState");
    }

    public void GoToConversationWaitingState()
    {
        SetCurrentState("ConversationWaitingState");
    }

    public void GoToConversationEndingState()
    {
        SetCurrentState("ConversationEndingState");
    }

    #region AuxFunctions
    /// <summary>
    /// Only events sent by Rast are kept; an eventInfo that is not a string is stored as null.
    /// </summary>
    void RastCustomAnimationExecuted(StoryNodesEvent actionNodeEvent)
    {
        if (actionNodeEvent.sender == "Rast")
            SetCustomRASTanimation(actionNodeEvent.eventInfo as string);
    }
    #endregion

    public override void PerformExit()
    {
        base.PerformExit();
        Services.Input.InputService.HandlerForInteraction.SetActiveState(false);
    }

    void OnDestroy()
    {
        StoryNodesEventManager.StopListening("RastCustomAnimation", RastCustomAnimationExecuted);
    }
}
