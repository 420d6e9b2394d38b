/*
 * Walks the player to the bike map launch point and mounts the bike, as the state
 * BikeMapStateMachine enters first. Initialize builds a path follower over the player's Seeker and
 * a spare target transform. PerformEnter disables free movement, the interactive sensor and
 * exploration input, sends the follower toward the cause-and-effect object with id LaunchBikeMap,
 * and starts the walk clip. PerformUpdate drives the follower each frame. Its callbacks turn the
 * player at each waypoint, fall back to free exploration movement if no path is found, or hide the
 * player sprite and ask the bike to mount. When mounting finishes, the parent machine moves to
 * BikeMapOn.
 */
using Services;
using Services.InputService.Handlers;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Elements;
using Game.Events;
using Game.Player;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

public class BikeMapEnter : State, IConfigurable<PlayerMovementXY>, IConfigurable<IClipAnimator>, IConfigurable<GameCharacter>
{
    private PlayerMovementXY movementXY;
    private IClipAnimator _clipAnimator;
    private GameCharacter _character;
    public GameObject targetDestinationToMove;
    private Transform targetToMove;
    private InteractiveSensor sensor;
    private IExplorationHandler _input;
    private IClip _idleClip;
    private IClip _walkClip;
    private MoveAlongPath _moveAlongPath;
    private Transform _playerTr;
    private readonly Step _stepEvent = new Step();

    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        var player = SelectorsManager.Player;
        _playerTr = player.transform;
        _moveAlongPath = new MoveAlongPath(player.GetComponent<Seeker>(), player.transform, 
            OnPathNotFound, OnPathCompleted, OnWaypointReached, 6, MoveAlongPath.MovementType.CONTINUOUS, 0, Heuristic.Euclidean);
        // One helper transform is created here and reused as the path goal on every entry;
        // PerformEnter only moves it.
        targetToMove = new GameObject().transform;
        sensor = SelectorsManager.InteractiveSensor;
        _input = global::Services.Input.InputService.HandlerForExploration;
        _input.SetActiveState(false);
    }

    public void Configure(PlayerMovementXY dependency)
    {
        movementXY = dependency;
    }
    
    public void Configure(GameCharacter dependency)
    {
        _character = dependency;
    }

    public void Configure(IClipAnimator dependency)
    {
        _clipAnimator = dependency;
        _idleClip = _clipAnimator.GetClipByName("Idle1");
        _walkClip = _clipAnimator.GetClipByName("Walk");
        // The listener stays attached for the animator's lifetime, so OnStepTrigger checks Active
        // before reacting.
        _clipAnimator.AddTriggerListener(OnStepTrigger);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        movementXY.enabled = false;
        sensor.enabled = false;
        _input.SetActiveState(false);
        
        targetDestinationToMove = SelectorsManager.GetCauseAndEffectById("LaunchBikeMap").gameObject;
        targetToMove.position = targetDestinationToMove.transform.position;
        SelectorsManager.rastBike.OnEmpty();
        _moveAlongPath.Perform(targetToMove.position);
        _clipAnimator.PlayAnimation(_walkClip);
    }

    public override void PerformUpdate()
    {
        _moveAlongPath.Update();
    }

    private void OnWaypointReached(Vector3 nextWaypointPosition)
    {
        Facing.To(_playerTr, nextWaypointPosition);
    }

    private void OnPathNotFound()
    {
        Debug.LogError("PATH NOT FOUND FOR EXPLORE BIKE MAP ENTER " + targetDestinationToMove.name);
        SelectorsManager.Player.ExploreFSM.GoToPlayerExploreFreeMove();
    }

    private void OnPathCompleted()
    {
        SetPlayerSpriteVisible(false);
        SelectorsManager.rastBike.OnMount(OnMountedInBike);
    }

    /// <summary>
    /// Casts the parent to BikeMapStateMachine, so this state only works when it sits under that
    /// machine.
    /// </summary>
    private void OnMountedInBike()
    {
        ((BikeMapStateMachine) _parent).GoToBikeMapOn();
    }

    private static void SetPlayerSpriteVisible(bool setActive)
    {
        var player = SelectorsManager.Player.ExploreFSM;
        player.ShadowTr.gameObject.SetActive(setActive);
        player.SpriteTr.gameObject.SetActive(setActive);
    }
    
    private void OnStepTrigger(ref TriggerCallback triggerCallback)
    {
        if (!Active)
            return;
        // Facing is the sign of the character's x scale. For example, running while mirrored
        // (negative scale x) gives an offset of (1.5, 0) times -1, so the step event sits 1.5
        // units left of this state's transform.
        var facingDir = Mathf.Sign(_character.transform.localScale.x);
        var offset = movementXY.IsRunning ? new Vector3(1.5f, 0) : new Vector3(1f, 0);
        _stepEvent.SetProperties(transform.position + offset * facingDir, (int)facingDir, _character);
        Services.Audio.AudioService.PlaySound("SFX_Footsteps_Rust_Walk");
        EventQueue.instance.NotifyEvent("Character_Step", _stepEvent);
    }
}
