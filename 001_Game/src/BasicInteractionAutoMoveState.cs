/*
 * Moves the player along a pathfinding path to the talk position of the interactive element the
 * sensor reports, then starts the conversation. Initialize builds the MoveAlongPath mover on the
 * player. Configure fetches the idle and walk clips. Both must run before PerformEnter, which
 * starts the path and the walk animation and turns off the player's collider. PerformFixedUpdate
 * advances the mover. The mover's callbacks handle facing, and on completion or path failure they
 * call the element's StartTalkTo.
 */
using Game.Player;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using Services.Input;
using Pathfinding;
using UnityEngine;
using Game.Combat.Common;

public class BasicInteractionAutoMoveState : State, IConfigurable<IClipAnimator>
{
	private IClipAnimator _clipAnimator;
	private IClip _idleClip;
	private IClip _walkClip;
	GameObject talkPosition = null;
	InteractiveElement currentInteractiveElement = null;
	private Transform _playerTr;
	private MoveAlongPath _moveAlongPath;
	private Collider2D _colliderPlayer;
	public override void Initialize(IState parent, Transform objectTr)
	{
		base.Initialize(parent, objectTr);
		var player = SelectorsManager.Player;
		_playerTr = player.transform;
		_moveAlongPath = new MoveAlongPath(
			player.GetComponent<Seeker>(),
			player.transform,
			OnPathNotFound,
			OnPathCompleted,
			OnWaypointReached,
			speed: 6f,
			MoveAlongPath.MovementType.CONTINUOUS,
			nearDelta: 0f,
			heuristic: Heuristic.Euclidean
		);
		_colliderPlayer = player.GetComponent<Collider2D>();
	}
	public void Configure(IClipAnimator dependency)
	{
		_clipAnimator = dependency;
		_idleClip = _clipAnimator.GetClipByName("Idle1");
		_walkClip = _clipAnimator.GetClipByName("Walk");
	}
	public override void PerformEnter(DataBundle bundle)
	{
		base.PerformEnter(bundle);
		// Cached for the callbacks, which run later while the mover advances.
		currentInteractiveElement = SelectorsManager.InteractiveSensor.GetCurrentInteraciveElement();
		talkPosition = SelectorsManager.InteractiveSensor.GetCurrentInteraciveElement().GetTalkPosition();
		_moveAlongPath.Perform(talkPosition.transform.position);
		_moveAlongPath.DrawGizmos(true);
		_clipAnimator.PlayAnimation(_walkClip);
		// Turned off for the walk. PerformExit, OnPathCompleted and every reached waypoint turn it
		// back on.
		_colliderPlayer.enabled = false;
	}
	public override void PerformFixedUpdate()
	{
		_moveAlongPath.Update();
	}
	public override void PerformExit()
	{
		base.PerformExit();
		_clipAnimator.PlayAnimation(_idleClip);
		_moveAlongPath.DrawGizmos(false);
		_colliderPlayer.enabled = true;
	}
	private void OnWaypointReached(Vector3 nextWaypointPosition)
	{
		Game.Combat.Facing.To(_playerTr, nextWaypointPosition);
		_colliderPlayer.enabled = true;
	}
	private void OnPathNotFound()
	{
		Debug.LogError($"PATH NOT FOUND FOR INTERACTION {currentInteractiveElement.name}");
		// With no path the player stays put, so the parent of the talk position turns to face the
		// player instead, and the talk still starts.
		Game.Combat.Facing.To(talkPosition.transform.parent, _playerTr.position);
		OnPathCompleted();
	}
	private void OnPathCompleted()
	{
		_colliderPlayer.enabled = true;
		Game.Combat.Facing.To(_playerTr, currentInteractiveElement.transform.position);
		currentInteractiveElement.StartTalkTo();
	}
	private void OnDrawGizmos()
	{
		if (!Active)
		{
			return;
		}
		_moveAlongPath?.DebugPath();
	}
}
