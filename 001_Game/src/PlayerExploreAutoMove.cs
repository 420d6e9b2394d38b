/*
 * Walks the player along a computed path to a target object, as one state of the exploration
 * machine. Initialize builds the path follower on the player's Seeker with three callbacks, and
 * the Configure methods supply the animator, character, rigidbody and movement component. On enter
 * it starts the path and switches off physics, input movement and the collider. Fixed updates
 * advance the path, and exit puts those parts back. Reaching the end plays idle and can activate
 * one cause-and-effect object.
 */
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

public class PlayerExploreAutoMove : ElreZo.StateMachine.State, Game.Combat.Common.IConfigurable<Game.Scripts.Components.ClipAnimators.IClipAnimator>, Game.Combat.Common.IConfigurable<GameCharacter>, Game.Combat.Common.IConfigurable<UnityEngine.Rigidbody2D>, Game.Combat.Common.IConfigurable<PlayerMovementXY>
{
    private Game.Scripts.Components.ClipAnimators.IClipAnimator _clipAnimator;
    public GameObject targetDestinationToMove;
    private Game.Scripts.Components.ClipAnimators.IClip _idleClip;
    private Game.Scripts.Components.ClipAnimators.IClip _walkClip;
    private GameCharacter _character;
    private MoveAlongPath _moveAlongPath;
    private Transform _playerTr;
    private Rigidbody2D _rigidbody2D;
    private PlayerMovementXY _playerMovementXY;
    private Collider2D _colliderPlayer;
    private bool _previousRigidEnabledState;
    private bool _previousPlayerMovementState;
    private string causeEffectToEnable = "";

    /// <summary>
    /// A single Step instance is reused for every footstep notification.
    /// </summary>
    private readonly Step _stepEvent = new Step();

    public override void Initialize(ElreZo.StateMachine.IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        Game.Player.PlayerStatesMachine playerStates = SelectorsManager.Player;
        _playerTr = playerStates.transform;
        _moveAlongPath = new MoveAlongPath(playerStates.GetComponent<Pathfinding.Seeker>(), playerStates.transform, OnPathNotFound, OnPathCompleted, OnWaypointReached);
        _colliderPlayer = playerStates.GetComponent<Collider2D>();
    }


    public void Configure(Game.Scripts.Components.ClipAnimators.IClipAnimator dependency)
    {
        _clipAnimator = dependency;
        _idleClip = _clipAnimator.GetClipByName("Idle1");
        _walkClip = _clipAnimator.GetClipByName("Walk");
        _clipAnimator.AddTriggerListener((frame, strValue, intValue, floatValue) =>
        {
            // Footstep triggers from the shared animator are ignored while another state is
            // active.
            if (!Active) return;
            int dir = Game.Combat.Facing.GetDirOf(_character.transform);
            Vector3 localPositionStep = new Vector3(1, 0);

            // The step position is the state's position moved dir units along x, where dir comes
            // from Facing.GetDirOf.
            _stepEvent.SetProperties(transform.position + localPositionStep*dir, dir, _character);

            Services.Audio.AudioService.PlaySound("SFX_Footsteps_Rust_Walk");
            Outriders.Events.EventQueue.instance.NotifyEvent("Character_Step", _stepEvent);
        });
    }

    public void Configure(GameCharacter dependency)
    {
        _character = dependency;
    }

    public void Configure(Rigidbody2D dependency)
    {
        _rigidbody2D = dependency;
    }

    public void Configure(PlayerMovementXY dependency)
    {
        _playerMovementXY = dependency;
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        // targetDestinationToMove must already be set, as GoToPlayerExploreAutoMove in the
        // exploration manager does before switching here.
        _moveAlongPath.Perform(targetDestinationToMove.transform.position);
        _clipAnimator.PlayAnimation(_walkClip);
        // The previous rigidbody and movement states are saved so PerformExit can restore them;
        // the collider, by contrast, is simply re-enabled on exit.
        _previousRigidEnabledState = _rigidbody2D.simulated;
        _previousPlayerMovementState = _playerMovementXY.enabled;
        // Physics simulation, input movement and collisions are turned off so only the path
        // follower moves the player.
        _rigidbody2D.simulated = false;
        _playerMovementXY.enabled = false;
        _colliderPlayer.enabled = false;
    }

    public override void PerformFixedUpdate()
    {
        _moveAlongPath.Update();
    }

    public override void PerformExit()
    {
        base.PerformExit();
        _moveAlongPath.DrawGizmos(false);
        _rigidbody2D.simulated = _previousRigidEnabledState;
        _playerMovementXY.enabled = _previousPlayerMovementState;
        _colliderPlayer.enabled = true;
    }


    public void SetCauseEffectCallbackAtEnd(string causeEffectId)
    {
        causeEffectToEnable = causeEffectId;
    }

    private void OnWaypointReached(Vector3 nextWaypointPosition)
    {
        Game.Combat.Facing.To(_playerTr, nextWaypointPosition);
    }

    private void OnPathNotFound()
    {
        Debug.LogError("PATH NOT FOUND FOR EXPLORE AUTO MOVE " + targetDestinationToMove.name);
        // When no path is found, the player is sent back to free movement instead of staying in
        // this state.
        SelectorsManager.Player.ExploreFSM.GoToPlayerExploreFreeMove();
    }

    private void OnPathCompleted()
    {
        _clipAnimator.PlayAnimation(_idleClip);
        // An empty id, which is the default, means nothing is activated.
        if (causeEffectToEnable == string.Empty)
        {
            return;
        }

        SelectorsManager.GetCauseAndEffectById(causeEffectToEnable).gameObject.SetActive(true);
        // Clearing the id makes the activation happen only once per request.
        causeEffectToEnable = string.Empty;
    }

    private void OnDrawGizmos()
    {
        if (!Active) return;
        _moveAlongPath?.DebugPath();
    }
}
