/*
 * Sends a character to a random point a few units away in a random direction while it faces its
 * target, then hands control back to its brain. Selector and seeker configuration build
 * MoveAlongPath, and entering requests a clamped destination. Frame updates face the target and
 * pick the walk clip, and fixed updates move. Path results or the deadline trigger
 * OnDecisionNeeded.
 */
using Game.Combat.Common;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

public class Roam : State, 
    IConfigurable<INpcCombatBrain>, 
    IConfigurable<Game.Combat.Selector>, 
    IConfigurable<Seeker>,
    IConfigurable<IClipAnimator>
{
    #region Public
    public readonly Vector2 decisionInterval = new Vector2(2f, 3f);
    /// <summary>
    /// Bounds for the length of the random offset from the current position.
    /// </summary>
    public Vector2 distanceRange = new Vector2(4f, 6f);
    public Vector2 movementSpeedRange = new Vector2(3f, 4f);
    public float animationFps = 12f;
    #endregion
    
    #region Private
    private INpcCombatBrain _brain;
    private Game.Combat.Selector _selector;
    private Seeker _seeker;
    private IClipAnimator _clipAnimator;
    private MoveAlongPath _moveAlongPath;
    private float _decisionTime;
    private float _randomDegree;
    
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

        // Speed is fixed per mover construction, not per entry.
        var speed = Random.Range(movementSpeedRange.x, movementSpeedRange.y);
        _moveAlongPath = new MoveAlongPath(_seeker, _selector, 
            onPathNotAvailable: OnPathNotAvailable, onPathCompleted: OnPathCompleted, speed: speed);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        _decisionTime = Random.Range(decisionInterval.x, decisionInterval.y);
        // The int overload of Random.Range returns a whole number from 0 to 359.
        _randomDegree = Random.Range(0, 360);

        // Sin and cos of the same value give a vector of length 1, so after scaling its length
        // equals distance. For distance 5 the point lies 5 units away before clamping.
        var vector2 = new Vector2(Mathf.Sin(_randomDegree), Mathf.Cos(_randomDegree));
        var distance = Random.Range(distanceRange.x, distanceRange.y);
        vector2 *= distance;

        var destination = new Vector3(vector2.x, vector2.y);
        var targetPos = _selector.Transform.position + destination;
        // Clamping can pull the point closer than distance when it falls outside ScreenBounds.
        var clampedDest = ScreenBounds.Get().Clamp(targetPos);
        
        _moveAlongPath.Perform(clampedDest);
        
    }

    public override void PerformUpdate()
    {
        base.PerformUpdate();
        
        _selector.FaceTo(_brain.GetTarget().transform.position);
        _clipAnimator.PlayAnimation(GetCurrentWalkAnimation(), 0, animationFps, false);

        // The topic is sent on each update once the deadline passes, while facing and animation
        // continue.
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

    private string GetCurrentWalkAnimation()
    {
        var facingDir = _selector.FacingDir;
        var direction = _moveAlongPath.GetCurrentMovementDirection();

        // x is 0 only before a path is accepted, and the playing clip is then kept.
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
        // Guards against path results that arrive after this state has exited.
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
    private void OnDrawGizmos()
    {
        if (!Active || _moveAlongPath == null)
        {
            return;
        }
        
        _moveAlongPath.DebugPath();
    }
    #endregion
}
