/*
 * Steps a character a short random distance backward, opposite the way it faces. It asks its brain
 * for a new decision when the path ends or fails, or when a random deadline passes. Configuration
 * builds MoveAlongPath once selector and seeker are both set, and entering computes and requests
 * the destination. Frame updates choose the walk clip, and fixed updates advance the movement.
 */
using Game.Combat.Common;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.Scripts.Components.ClipAnimators;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

public class MoveBack : State, 
    IConfigurable<INpcCombatBrain>, 
    IConfigurable<Game.Combat.Selector>,
    IConfigurable<Seeker>,
    IConfigurable<IClipAnimator>
{
    #region Public
    public readonly Vector2 decisionInterval = new Vector2(2f ,3f);
    public Vector2 movementSpeedRange = new Vector2(3f, 4f);
    public Vector2 ellipsisRadius = new Vector2(12f, 2f);
    public float animationFps = 12f;
    public Vector2 distanceToMoveRange = new Vector2(2f, 5f);

    #endregion
    
    #region Private
    private INpcCombatBrain _brain;
    private Game.Combat.Selector _selector;
    private Seeker _seeker;
    private IClipAnimator _clipAnimator;
    private MoveAlongPath _moveAlongPath;
    private float _decisionTime;
    private float _radiusX;
    private float _radiusY;
    
    #endregion

    #region Dependency Configuration
    public void Configure(INpcCombatBrain dependency)
    {
        _brain = dependency;
    }

    public void Configure(Game.Combat.Selector dependency)
    {
        _selector = dependency;
        ConfigureMoveAlongPath();
    }
    
    public void Configure(Seeker dependency)
    {
        _seeker = dependency;
        ConfigureMoveAlongPath();
    }
    
    public void Configure(IClipAnimator dependency)
    {
        _clipAnimator = dependency;
    }

    private void ConfigureMoveAlongPath()
    {
        if (!_seeker)
        {
            return;
        }
        
        if (_selector == null)
        {
            return;
        }

        // Speed is drawn once when the mover is built, not on each entry.
        var speed = Random.Range(movementSpeedRange.x, movementSpeedRange.y);

        _moveAlongPath = new MoveAlongPath(_seeker, _selector, 
            onPathNotAvailable: OnPathNotAvailable, onPathCompleted: OnPathCompleted, speed: speed);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        _decisionTime = Random.Range(decisionInterval.x, decisionInterval.y);
        // The radii only size the gizmo ellipse; the destination does not use them.
        _radiusX = ellipsisRadius.x;
        _radiusY = ellipsisRadius.y;

        var dest = CalculateDestinationPoint();
        _moveAlongPath.Perform(dest);
        
    }

    public override void PerformUpdate()
    {
        base.PerformUpdate();

        // The character is not turned here, so moving against its facing picks the backwards walk
        // clip.
        _clipAnimator.PlayAnimation(GetCurrentWalkAnimation(), 0, animationFps, false);

        if (TimeSinceStarted > _decisionTime)
        {
            // No return follows, so the topic is sent on each update after the deadline while the
            // state stays active.
            _brain.OnDecisionNeeded("DecisionTopic_DecisionTimePassed");
        }
    }

    public override void PerformFixedUpdate()
    {
        base.PerformFixedUpdate();
        _moveAlongPath.Update();
    }

    #endregion
    
    #region Private Methods
    private Vector3 CalculateDestinationPoint()
    {
        var currentPos = _selector.Transform.position;
        var bounds = SceneLimits.Get(currentPos, currentPos, false);
        // The drawn length is capped by the right value that SceneLimits.Get returns for the
        // current position.
        var distanceToWalk = Mathf.Min(Random.Range(distanceToMoveRange.x, distanceToMoveRange.y), bounds.right);

        // Example: FacingDir 1 and distance 3 give an x offset of -3; the y offset is random in
        // [-1, 1].
        var targetPos = currentPos + new Vector3(distanceToWalk * -_selector.FacingDir, Random.Range(-1f, 1f));

        // Clamping to ScreenBounds can end the step shorter than the drawn distance.
        return ScreenBounds.Get().Clamp(targetPos);
    }

    private string GetCurrentWalkAnimation()
    {
        var facingDir = _selector.FacingDir;
        var direction = _moveAlongPath.GetCurrentMovementDirection();

        // With a ready path the x sign is never 0, so this keeps the current clip only before the
        // path is accepted.
        if (direction.x == 0)
        {
            return _clipAnimator.CurrentClipName;
        }

        var dirX = direction.x;

        return facingDir != dirX ? "WalkBackwards" : "Walk";
    }
    #endregion

    #region Handlers
    private void OnPathNotAvailable()
    {
        // A path result can come after exit; this guard stops it from asking the brain for a
        // decision.
        if (!Active)
        {
            return;
        }
        
        _brain.OnDecisionNeeded("PathNotAvailable");
    }

    private void OnPathCompleted()
    {
        if (!Active)
        {
            return;
        }

        _brain.OnDecisionNeeded("DecisionTopic_PathCompleted");
    }
    #endregion

    #region Debugging and Gizmos
    private void OnDrawGizmosSelected()
    {
        if (!Active || _moveAlongPath == null)
        {
            return;
        }

        DecisionHelper.DrawGizmoEllipse(_brain.GetTarget().transform.position, _radiusX, _radiusY, Color.magenta);
        _moveAlongPath.DebugPath();
    }
    
    #endregion
}
