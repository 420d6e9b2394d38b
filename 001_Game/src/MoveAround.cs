/*
 * Moves a character to a random point on an ellipse around its target while it keeps facing the
 * target. Selector and seeker configuration build the MoveAlongPath helper, with a speed drawn
 * once at that time. Entering sets a decision deadline and requests a path to a clamped ellipse
 * point. Frame updates handle facing, the walk clip and the deadline, fixed updates advance the
 * movement, and path callbacks ask the brain for a new decision.
 */
using Game.Combat.Common;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.Scripts.Components.ClipAnimators;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

public class MoveAround : State, 
    IConfigurable<INpcCombatBrain>, 
    IConfigurable<Game.Combat.Selector>,
    IConfigurable<Seeker>,
    IConfigurable<IClipAnimator>
{
    #region Public
    /// <summary>
    /// Unity does not serialize readonly fields, so these bounds always come from this initializer.
    /// </summary>
    public readonly Vector2 decisionInterval = new Vector2(2f ,3f);
    public Vector2 movementSpeedRange = new Vector2(3f, 4f);
    /// <summary>
    /// Horizontal and vertical radii of the ellipse, copied into _radiusX and _radiusY on each
    /// entry.
    /// </summary>
    public Vector2 ellipsisRadius = new Vector2(12f, 2f);
    public float animationFps = 12f;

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

        // Drawn once per construction, so every entry reuses the same speed until the next
        // selector or seeker Configure call.
        var speed = Random.Range(movementSpeedRange.x, movementSpeedRange.y);
        
        _moveAlongPath = new MoveAlongPath(_seeker, _selector,
            onPathNotAvailable: OnPathNotAvailable, onPathCompleted: OnPathCompleted,
            speed: speed);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        _decisionTime = Random.Range(decisionInterval.x, decisionInterval.y);
        _radiusX = ellipsisRadius.x;
        _radiusY = ellipsisRadius.y;

        var pos = CalculateDestinationPointEllipsis();
        var clampedDest = ScreenBounds.Get().Clamp(pos);
        _moveAlongPath.Perform(clampedDest);
        
    }

    public override void PerformUpdate()
    {
        base.PerformUpdate();
        
        _selector.FaceTo(_brain.GetTarget().transform.position);
        _clipAnimator.PlayAnimation(GetCurrentWalkAnimation(), 0, animationFps, false);

        // There is no early return: facing and animation keep running, and the topic is sent on
        // each update after the deadline while this state stays active.
        if (TimeSinceStarted > _decisionTime)
        {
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
    private Vector3 CalculateDestinationPointEllipsis()
    {
        var currentPos = _selector.Transform.position;
        var targetPos = _brain.GetTarget().transform.position;
        // The random angle spreads the point up to 70 degrees either way around the angle derived
        // from the direction from self to target.
        var facingDegrees = DecisionHelper.GetDirectionDegrees(currentPos, targetPos) - 90;
        var randomAngle = Random.Range(-70f, 70f);
        var wholeAngle = facingDegrees + randomAngle;
        // Negating flips the turn direction.
        var rad = Mathf.Deg2Rad * -wholeAngle;
        // Example with the default radii: wholeAngle 0 gives rad 0 and offset (0, 2), and
        // wholeAngle 90 gives rad -π/2 and offset (-12, 0).
        var eip = new Vector3(Mathf.Sin(rad) * _radiusX, Mathf.Cos(rad) * _radiusY);

        return targetPos + eip;
    }

    private string GetCurrentWalkAnimation()
    {
        var facingDir = _selector.FacingDir;
        var direction = _moveAlongPath.GetCurrentMovementDirection();

        // Movement direction components are 0 only before a path is ready, and the current clip is
        // then kept.
        if (direction.x == 0)
        {
            return _clipAnimator.CurrentClipName;
        }

        var dirX = direction.x;

        return facingDir != dirX ? "WalkBackwards" : "Walk";
    }

    private float GetAnimationFps()
    {
        // Example: speed 3.5 gives 3.5 × 12 / 5 = 8.4 fps.
        return (_moveAlongPath.Speed * 12f) / 5f;
    }
    #endregion

    #region Handlers
    private void OnPathNotAvailable()
    {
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
