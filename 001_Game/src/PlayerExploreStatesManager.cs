/*
 * Exploration state machine for the player character. It finds the "Rast" child and its
 * components, wraps the sprite animator in one SpriteClipAnimator shared by all states, and hands
 * each added state the dependencies it declares through IConfigurable interfaces. Entering
 * activates this GameObject and makes the rigidbody dynamic; exiting and initializing make it
 * kinematic and deactivate the object. The GoTo methods are named shortcuts for SetCurrentState.
 */
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using System;
using ElreZo.StateMachine;
using UnityEngine;

public class PlayerExploreStatesManager : StateMachineMB
{
    public static class States
    {
        public const string ExploreFreeMove = "PlayerExploreFreeMove";
        public const string BasicInteraction = "BasicinteractionStateMachine";
        public const string AutoMove = "PlayerExploreAutoMove";
        public const string BikeMap = "BikeMapStateMachine";

    }
    
    public AnimationsCollection animationsLibrary;

    private Game.Scripts.Components.ClipAnimators.IClipAnimator _clipAnimator;

    private Transform _rastTr;

    private Transform rastTr
    {
        get
        {
            // The "Rast" child is looked up once and cached, while the properties below search the
            // hierarchy again on every access.
            if (_rastTr == null)
            {
                _rastTr = transform.Find("Rast");
            }

            return _rastTr;
        }
    }

    public Transform SpriteTr => rastTr.Find("RastExploreSprite");
    public Transform ShadowTr => rastTr.Find("RastExploreSpriteShadow");
    
    /// <summary>
    /// This compares against the same name as States.ExploreFreeMove.
    /// </summary>
    public bool IsInFreeMoveState => currentStateName.Equals("PlayerExploreFreeMove");

    private PlayerExploreAutoMove PlayerAutoMoveState => transform.Find("States/PlayerExploreAutoMove").GetComponent<PlayerExploreAutoMove>();

    /// <summary>
    /// The character, rigidbody and pathfinding components live on this object's grandparent.
    /// </summary>
    private GameCharacter GameCharacterInstance => transform.parent.parent.GetComponent<GameCharacter>();

    private Rigidbody2D RigidBodyInstance => transform.parent.parent.GetComponent<Rigidbody2D>();

    private Pathfinding.AIDestinationSetter AiDestinationInstance => transform.parent.parent.GetComponent<Pathfinding.AIDestinationSetter>();

    private Pathfinding.AILerp AiLerpInstance => transform.parent.parent.GetComponent<Pathfinding.AILerp>();

    private InteractiveSensor SensorInstance => rastTr.GetComponentInChildren<InteractiveSensor>();

    private PlayerMovementXY PlayerMovement => rastTr.GetComponent<PlayerMovementXY>();

    private SpriteAnimator SpriteAnimInstance => rastTr.GetComponentInChildren<SpriteAnimator>();


    public override void Initialize(IState parent, Transform objectTr)
    {
        // The animator is built before base.Initialize so it is ready to be passed to states in
        // OnStateAdded.
        _clipAnimator = new SpriteClipAnimator(SpriteAnimInstance, animationsLibrary);
        DeactivateRigidBody();
        base.Initialize(parent, objectTr);
        gameObject.SetActive(false);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        ActivateRigidBody();
        gameObject.SetActive(true);
    }

    protected override void OnStateAdded(IState state)
    {
        base.OnStateAdded(state);
        
        // Each interface is checked separately, so a state that implements several gets every
        // matching dependency, and a state that implements none gets nothing.
        var gameCharacterUser = state as Game.Combat.Common.IConfigurable<GameCharacter>;
        gameCharacterUser?.Configure(GameCharacterInstance);
        
        
        var rigidBody2DUser = state as Game.Combat.Common.IConfigurable<Rigidbody2D>;
        rigidBody2DUser?.Configure(RigidBodyInstance);
        
        var interactiveSensorUser = state as Game.Combat.Common.IConfigurable<InteractiveSensor>;
        interactiveSensorUser?.Configure(SensorInstance);
        
        var clipAnimatorUser = state as Game.Combat.Common.IConfigurable<Game.Scripts.Components.ClipAnimators.IClipAnimator>;
        // All states receive the same animator instance, created once in Initialize.
        clipAnimatorUser?.Configure(_clipAnimator);
        
        var playerMovementUser = state as Game.Combat.Common.IConfigurable<PlayerMovementXY>;
        playerMovementUser?.Configure(PlayerMovement);

        var aiLerpUser = state as Game.Combat.Common.IConfigurable<Pathfinding.AILerp>;
        aiLerpUser?.Configure(AiLerpInstance);
        
        var aiDestinationUser = state as Game.Combat.Common.IConfigurable<Pathfinding.AIDestinationSetter>;
        aiDestinationUser?.Configure(AiDestinationInstance);
    }

    public override void PerformExit()
    {
        base.PerformExit();
        DeactivateRigidBody();
        gameObject.SetActive(false);
    }

    public void GoToPlayerExploreFreeMove()
    {
        SetCurrentState(States.ExploreFreeMove);
    }

    public void GoToBasicinteractionStateMachine()
    {
        SetCurrentState(States.BasicInteraction);
    }

    public void GoToPlayerExploreAutoMove(GameObject target, string causeEffectIdCallbackId = "")
    {
        PlayerExploreAutoMove autoMoveState = PlayerAutoMoveState;
        // The target and callback id are stored on the auto-move state before switching, because
        // its PerformEnter reads the target.
        autoMoveState.targetDestinationToMove = target;
        // An empty causeEffectIdCallbackId means nothing is activated when the path completes.
        autoMoveState.SetCauseEffectCallbackAtEnd(causeEffectIdCallbackId);
        SetCurrentState(States.AutoMove); 
    }

    
    public void GoToBikeMapStateMachine()
    {
        SetCurrentState(States.BikeMap);
    }

    public void SetStateByName(string nameState)
    {
        SetCurrentState(nameState);
    }

    private void ActivateRigidBody()
    {
        // Dynamic lets physics, and the velocity set by PlayerMovementXY, move the body again.
        RigidBodyInstance.bodyType = RigidbodyType2D.Dynamic;
    }

    private void DeactivateRigidBody()
    {
        // Velocity is zeroed before switching to kinematic so the body stops and physics no longer
        // moves it.
        RigidBodyInstance.velocity = Vector2.zero;
        RigidBodyInstance.bodyType = RigidbodyType2D.Kinematic;
    }
}
