/*
 * Top-level NPC state machine that builds a clip animator for the NPC sprite and injects it, the
 * AILerp and the interactive element into its child states. Initialize takes the great-grandparent
 * as the NPC root and finds its "NpcSprite" child. It wraps that child's tk2d animator if present,
 * otherwise its sprite animator. Configure calls store the physics and pathfinding components,
 * keep them disabled or kinematic, and pass them down the hierarchy. Entering enables those
 * components and starts the initial state, and exiting disables them again. The GoTo methods let
 * outside code switch child states.
 */
using Pathfinding;
using Rewired;
using ElreZo.StateMachine;
using Game.Combat.Common.Extensions.StateMachineMB;
using UnityEngine;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Components;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.Components.ClipAnimators;

public class NpcExploreSateMachine : StateMachineMB,
    IConfigurable<AILerp>
    , IConfigurable<global::tk2dSpriteAnimator>
    , IConfigurable<UnityEngine.Rigidbody2D>
    , IConfigurable<UnityEngine.Collider2D>
    , IConfigurable<SpriteAnimator>
{
    /// <summary>
    /// Names passed to SetCurrentState to switch between child states.
    /// </summary>
    private static class States
    {
        public const string Idle = "NpcExploreIdle";
        public const string Talk = "NpcExploreTalk";
        public const string Move = "NpcExploreMove";
        public const string Patrol = "NpcExplorePatrol";
        public const string CustomAnimation = "NpcExploreCustomAnimation";
    }

    public tk2dSpriteAnimation animationLibrary;
    public tk2dSpriteCollection spriteCollection;
    public AnimationsCollection animationsCollection;
    /// <summary>
    /// Optional starting state; when unset, the machine starts in Idle.
    /// </summary>
    public State initialState;

    private AILerp _aiLerp;
    private Rigidbody2D _rigidBody2D;

    private IClipAnimator _clipAnimator;
    private InteractiveElement _interactiveElement;

    public override void Initialize(IState parent, Transform objectTr)
    {

        // The NPC root is taken as the great-grandparent of this object, and the sprite and
        // interactive element are looked up from there.
        Transform rootObject = this.transform.parent.parent.parent;

        Transform spriteTr = rootObject.Find("NpcSprite");

        tk2dSpriteAnimator tk2dSprite  = spriteTr.GetComponent<tk2dSpriteAnimator>();
        // A tk2d animator takes priority. Only without one is the SpriteAnimator wrapped together
        // with animationsCollection.
        if (tk2dSprite != null)
        {
            this._clipAnimator = new ClipAnimator(tk2dSprite, this.animationLibrary);
        }
        else
        {
            this._clipAnimator = new SpriteClipAnimator(spriteTr.GetComponent<SpriteAnimator>(), this.animationsCollection);
        }
        _interactiveElement = rootObject.GetComponent<InteractiveElement>();

        base.Initialize(parent, objectTr);

        // The box collider starts disabled and is enabled only when this machine is entered.
        DeactivateBoxCollider();

        // Pushes the new clip animator, the pathfinder and the interactive element to every child
        // state that accepts them.
        ComponentInjector.ConfigureHierarchy(this, _clipAnimator, _aiLerp);
        ComponentInjector.ConfigureHierarchy(this, _interactiveElement);

    }

    /// <summary>
    /// Stores the pathfinder, keeps it disabled until the machine is entered, and forwards it to
    /// child states.
    /// </summary>
    public void Configure(AILerp dependency)
    {
        _aiLerp = dependency;
        DeactivateAiLerp();
        ComponentInjector.ConfigureHierarchy(this, dependency);
    }

    /// <summary>
    /// Only forwarded; child states that accept this type receive it.
    /// </summary>
    public void Configure(global::tk2dSpriteAnimator dependency)
    {
        ComponentInjector.ConfigureHierarchy(this, dependency);
    }
    public void Configure(Game.Scripts.Components.SpriteAnimations.SpriteAnimator dependency)
    {
        ComponentInjector.ConfigureHierarchy(this, dependency);
    }

    public void Configure(UnityEngine.Collider2D dependency)
    {
        ComponentInjector.ConfigureHierarchy(this, dependency);
    }

    /// <summary>
    /// Keeps the body kinematic until entry, then forwards it.
    /// </summary>
    public void Configure(UnityEngine.Rigidbody2D dependency)
    {
        _rigidBody2D = dependency;
        DeactivateRigidBody2D();
        ComponentInjector.ConfigureHierarchy(this, dependency);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        ActivateComponents();

        // initialState's object name is used as the state name passed to SetCurrentState.
        string startState = initialState ? initialState.name : States.Idle;

        SetCurrentState(startState, DataBundle.Create());
    }

    /// <summary>
    /// Sets the clip on the talk state before switching. The talk state starts playing a non-empty
    /// clip as soon as it is set.
    /// </summary>
    public void GoToTalkState(string customAnimation)
    {

        GetComponentInChildren<NpcExploreTalk>().SetCustomAnimation(customAnimation);
        SetCurrentState(States.Talk, DataBundle.Create());
    }

    /// <summary>
    /// The name is set first so the clip and its length are already resolved when the state is
    /// entered.
    /// </summary>
    public void GoToCustomAnimationState(string customAnimation)
    {

        GetComponentInChildren<NpcExploreCustomAnimation>().SetCustomAnimation(customAnimation);
        SetCurrentState(States.CustomAnimation, DataBundle.Create());
    }

    /// <summary>
    /// Clears the stored custom name so entry plays the normal talk loop.
    /// </summary>
    public void GoToTalkState()
    {
        GetComponentInChildren<NpcExploreTalk>().SetCustomAnimation(string.Empty);
        SetCurrentState(States.Talk, DataBundle.Create());

    }

    public void GoToIdleState()
    {
        SetCurrentState(States.Idle, DataBundle.Create());

    }

    public void GoToMoveState()
    {
        SetCurrentState(States.Move, DataBundle.Create());
    }

    public void GoToPatrolState()
    {
        SetCurrentState(States.Patrol, DataBundle.Create());
    }

    /// <summary>
    /// Returns to whichever state was active before the current one.
    /// </summary>
    public void GoToPreviousState()
    {
        SetCurrentState(previousStateName, DataBundle.Create());
    }

    public override void PerformExit()
    {
        // The base exit runs first; then pathfinding, the body and the collider are shut off.
        base.PerformExit();

        DeactivateComponents();
    }

    private void ActivateComponents()
    {
        ActivateAILerp();
        ActivateRigidBody2D();
        ActivateBoxCollider();
    }

    private void ActivateBoxCollider()
    {
        // GetComponentInParent searches this object and its parents; if no collider is found,
        // nothing happens.
        BoxCollider2D tk2dBoxCollider2D = GetParentBoxCollider();
        if (!tk2dBoxCollider2D)
            return;
        tk2dBoxCollider2D.enabled = true;
    }

    private void DeactivateBoxCollider()
    {
        BoxCollider2D tk2dBoxCollider2D = GetParentBoxCollider();
        if (!tk2dBoxCollider2D)
            return;
        tk2dBoxCollider2D.enabled = false;
    }

    private BoxCollider2D GetParentBoxCollider()
    {
        return GetComponentInParent<BoxCollider2D>();
    }

    private void ActivateAILerp()
    {
        _aiLerp.enabled = true;
    }

    /// <summary>
    /// Dynamic while the machine is active so physics moves the NPC, and Kinematic otherwise.
    /// </summary>
    private void ActivateRigidBody2D()
    {
        _rigidBody2D.bodyType = RigidbodyType2D.Dynamic;
    }

    private void DeactivateComponents()
    {
        DeactivateAiLerp();
        DeactivateRigidBody2D();

        DeactivateBoxCollider();
    }

    private void DeactivateAiLerp()
    {
        _aiLerp.enabled = false;
    }

    private void DeactivateRigidBody2D()
    {
        _rigidBody2D.bodyType = RigidbodyType2D.Kinematic;
    }
}
