/*
 * Runs the interaction sub-machine that sits under a parent state machine and switches by name
 * among the basic interaction, texting, auto-move and choice states. Entering starts the initial
 * state, plays the idle clip and enables interaction input; exiting disables input. A story event
 * for an executed text node pulls the parent into this machine and on into texting, unless texting
 * is already current.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.SpriteAnimations;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.Events;
using StoryNodesTool;

public class BasicinteractionStateMachine : StateMachineMB, IConfigurable<GameCharacter>, IConfigurable<Rigidbody2D>, IConfigurable<AIDestinationSetter>, IConfigurable<AILerp>, IConfigurable<PlayerMovementXY>,IConfigurable<SpriteAnimator>, IConfigurable<IClipAnimator>
{
    public State initialState;

  
    private IClipAnimator _clipAnimator;
    private IClip _idleClip;

    protected override void Start()
    {
        base.Start();
        StoryNodesEventManager.StartListening("ExecutedTextNode", ExecutedTextNode);
    }

    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        Services.Input.InputService.HandlerForInteraction.SetActiveState(false);
    }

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

    public void Configure(Rigidbody2D dependency)
    {
        this.ConfigureHierarchy(dependency);
    }

    public void Configure(AIDestinationSetter dependency)
    {
        this.ConfigureHierarchy(dependency);
    }

    public void Configure(AILerp dependency)
    {
        this.ConfigureHierarchy(dependency);
    }

    public void Configure(PlayerMovementXY dependency)
    {
        this.ConfigureHierarchy(dependency);
    }

    public void Configure(SpriteAnimator dependency)
    {
        this.ConfigureHierarchy(dependency);
    }

    public override void PerformEnter(DataBundle bundle)
    {

        // The child state is set first, then the idle animation and input, which relies on
        // Configure(IClipAnimator) having cached the clip.
        SetCurrentState(initialState.name, new DataBundle(), true);
        _clipAnimator.PlayAnimation(_idleClip, 0, -1.0f, false);
        Services.Input.InputService.HandlerForInteraction.SetActiveState(true);
    }

    /// <summary>
    /// Resets this machine's child to BasicInteractionState, then asks the parent, taken as a
    /// StateMachineMB, to switch to PlayerExploreFreeMove.
    /// </summary>
    public void GoToExploreState()
    {
        var stateMachineMb = _parent as StateMachineMB;
        SetCurrentState("BasicInteractionState");
        stateMachineMb.SetCurrentState("PlayerExploreFreeMove");
    }

    public void GoToBasicInteractionTextingState()
    {
        // Texting is entered only when the conversation UI exists and is active in the hierarchy;
        // otherwise only a warning is logged and the current state stays.
        if (SelectorsManager.ConversationElementsUI != null && SelectorsManager.ConversationElementsUI.gameObject.activeInHierarchy)
        {
            SetCurrentState("BasicInteractionTextingState");
        }
        else 
        {
            Debug.LogWarning("It is imposible to go to BasicInteractionTextingState");
        }
    }

    public void GoToBasicInteractionState()
    {
        SetCurrentState("BasicInteractionState");
    }

    public void GoToBasicInteractionAutoMoveState()
    {
        SetCurrentState("BasicInteractionAutoMoveState");
    }

    public void GoToBasicInteractionChoiceState()
    {
        SetCurrentState("BasicInteractionChoiceState");
    }

    /// <summary>
    /// Skipped while already texting, so a text node executed mid-conversation is left to the
    /// texting states; otherwise the parent is switched to this machine first.
    /// </summary>
    void ExecutedTextNode(StoryNodesEvent storyNodesEvent)
    {
        if (currentStateName != "BasicInteractionTextingState")
        {
            var stateMachineMb = _parent as StateMachineMB;
            stateMachineMb.SetCurrentState("BasicinteractionStateMachine");
            GoToBasicInteractionTextingState();
        }
    }

    public override void PerformExit()
    {
        base.PerformExit();
        Services.Input.InputService.HandlerForInteraction.SetActiveState(false);
    }

    void OnDestroy()
    {
        StoryNodesEventManager.StopListening("ExecutedTextNode", ExecutedTextNode);
    }
}
