/*
 * Moves a character to a point beside its combat target and picks walk or run speed with a
 * matching clip. The Configure methods inject the selector, brain, seeker and animator, and
 * MoveAlongPath is built once both selector and seeker are set. Entering picks a decision deadline
 * and requests a path. Once the path is ready, each frame update turns the character, sets speed
 * and clip, and may request a new path, while each fixed update advances the movement. Path
 * results and the deadline go back to the brain through OnDecisionNeeded, and animation step
 * triggers can push the character through MoveAlongPath.
 */
using System;
using Game.Combat.Common;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;
using Random = UnityEngine.Random;

public class Chase : State, IConfigurable<Game.Combat.Selector>, 
    IConfigurable<INpcCombatBrain>, 
    IConfigurable<Seeker>,
    IConfigurable<IClipAnimator>
{
    #region Member Variables
    #region Public
    // Decision Tree
    public Vector2 decisionInterval = new Vector2(1f, 2f);
    public Vector2 offsetHorizontalRange = new Vector2(-1f, 1);
    public Vector2 offsetVerticalRange = new Vector2(-1f, 1);
    /// <summary>
    /// Gap kept from the target: x is multiplied by the side value (+1 or -1), and y is added as
    /// is.
    /// </summary>
    public Vector2 personalDistance = new Vector2(3f, 0);
    public float distanceToStartRunning = 15f;
    public float walkSpeed = 5f;
    public float runSpeed = 9f;
    public int walkAnimationFps = 12;
    public int runAnimationFps = 18;
    /// <summary>
    /// Read only when MoveAlongPath is built, so a change takes effect only after the next selector
    /// or seeker Configure call.
    /// </summary>
    public MoveAlongPath.MovementType movementBehaviour;
    public FacingMode facingMode;
    public MovementType movementType;
    public SideToReach sideToReach;
    public CalculatePathPace calculatePathPace;
    public bool clampPositionToVisibleScreen;

    public string decisionTopicOnPathCompleted = "DecisionTopic_PathCompleted";

    
    // Animation
    public string walkAnimation = "Walk";
    public string walkBackwardsAnimation = "WalkBackwards";
    #endregion
    
    #region Private
    private Game.Combat.Selector _selector;
    private Seeker _seeker;
    private INpcCombatBrain _brain;
    private IClipAnimator _clipAnimator;
    private MoveAlongPath _moveAlongPath;
    private float decisionTime;
    private const float WALK_NORMAL_SPEED = 5f;
    private const float RUN_NORMAL_SPEED = 9f;
    private const float PATH_PACE_INTERVAL = 0.5f;
    private float _timeSinceCalculatedPath;
    #endregion
    #endregion

    #region Dependency Configurations
    public void Configure(Game.Combat.Selector selector)
    {
        _selector = selector;
        // Whichever of selector or seeker arrives second builds the mover, and calling either
        // again replaces it with a fresh one.
        CreateMoveAlongPathComponent();
    }

    public void Configure(Seeker dependency)
    {
        _seeker = dependency;
        CreateMoveAlongPathComponent();
    }

    public void Configure(INpcCombatBrain dependency)
    {
        _brain = dependency;
    }
    
    public void Configure(IClipAnimator clipAnimator)
    {
        _clipAnimator = clipAnimator;
        // Nothing in this class removes the listener, so it also fires while the state is
        // inactive; OnAnimationTrigger filters on Active.
        _clipAnimator.AddTriggerListener(OnAnimationTrigger);
    }
    private void OnAnimationTrigger(ref TriggerCallback triggerCallback)
    {
        if(!Active)
        {
            return;
        }

        if (triggerCallback.strValue != "StepImpulse")
        {
            return;
        }

        // AddImpulse moves only when the path is ready and movementBehaviour is IMPULSE, so in
        // CONTINUOUS mode this trigger has no effect.
        _moveAlongPath.AddImpulse(100f);
        
    }
    
    private void CreateMoveAlongPathComponent()
    {
        // Both dependencies must be present before MoveAlongPath can be constructed, so the first
        // of the two Configure calls stops here.
        if (!_seeker)
        {
            return;
        }

        if (_selector == null)
        {
            return;
        }
        
        _moveAlongPath = new MoveAlongPath(_seeker, _selector, 
            onPathNotAvailable: OnPathNotAvailable, onPathCompleted: OnPathCompleted, movementType: movementBehaviour);
    }
    #endregion
    
    #region State Methods
    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        
        // Pick a random decision time
        decisionTime = Random.Range(decisionInterval.x, decisionInterval.y);
        
        CalculatePath();

        _moveAlongPath.DrawGizmos(true);
    }
    
    public override void PerformUpdate()
    {
        base.PerformUpdate();
        
        // Once the deadline passes, the rest of the update is skipped, and the topic is sent again
        // on every later update while this state stays active.
        if (TimeSinceStarted > decisionTime)
        {
            _brain.OnDecisionNeeded("DecisionTopic_DecisionTimePassed");
            return;
        }

        if (!_moveAlongPath.PathReady)
        {
            return;
        }
        
        // In CONTINUOUSLY mode the path is re-requested about every 0.5 s to follow a moving
        // target, and CalculatePath resets the timer. In AT_START mode the timer only grows and
        // the path is never refreshed here.
        if(calculatePathPace == CalculatePathPace.CONTINUOUSLY && _timeSinceCalculatedPath > PATH_PACE_INTERVAL)
        {
            CalculatePath();
        }
        else
        {
            _timeSinceCalculatedPath += Time.deltaTime;
        }

        FaceTarget();
        CalculateSpeed();
    }

    public override void PerformFixedUpdate()
    {
        base.PerformFixedUpdate();
        
        _moveAlongPath.Update();
    }
    
    public override void PerformExit()
    {
        base.PerformExit();
        
        _moveAlongPath.DrawGizmos(false);
    }
    #endregion
    
    #region Private Methods
    private void CalculatePath()
    {
        var playerPos = _brain.GetTarget().transform.position;
        var sideToReachValue = CalculateSideToReach();
        
        var personalDistanceVector = new Vector3(personalDistance.x * sideToReachValue, personalDistance.y);
        var offsetDistance = new Vector3(Random.Range(offsetHorizontalRange.x, offsetHorizontalRange.y), Random.Range(offsetVerticalRange.x, offsetVerticalRange.y));

        // Example: personalDistance (3, 0), side -1 and target at (10, 0) give a personal vector
        // of (-3, 0). With offsets in [-1, 1] on each axis, the destination falls between (6, -1)
        // and (8, 1).
        var destination = playerPos + offsetDistance + personalDistanceVector;

        if (clampPositionToVisibleScreen)
        {
            destination = ScreenBounds.Get().Clamp(destination);
        }

        _timeSinceCalculatedPath = 0f;
        _moveAlongPath.Perform(destination);
    }
    #endregion
    
    #region Handlers
    private void OnPathNotAvailable()
    {
        // A path result can arrive after the state has exited; this guard keeps it from triggering
        // a decision.
        if (!Active)
        {
            return;
        }
        
        _brain.OnDecisionNeeded("DecisionTopic_PathNotAvailable");
    }

    private void OnPathCompleted()
    {
        if (!Active)
        {
            return;
        }

        // MoveAlongPath reports completion on each fixed update while it sits at its last
        // waypoint, so the brain may get this topic more than once.
        _brain.OnDecisionNeeded(decisionTopicOnPathCompleted);
    }
    #endregion
    
    #region API's
    public enum FacingMode
    {
        TARGET, DIRECTION
    }

    public enum CalculatePathPace
    {
        AT_START, CONTINUOUSLY
    }

    public enum MovementType
    {
        WALK_AND_RUN, ONLY_WALK, ONLY_RUN
    }

    public enum SideToReach
    {
        RANDOM, OPPOSITE, RELATIVE
    }
    #endregion
    
    #region Helpers
    private float CalculateSideToReach()
    {
        switch (sideToReach)
        {
            case SideToReach.RANDOM:
                return Random.Range(0f, 1f) > 0.5f ? 1 : -1;
            case SideToReach.OPPOSITE:
                // Multiplying by -1 picks the side opposite the one GetRelativeFacingDir reports
                // for this character and its target.
                return Game.Combat.Facing.GetRelativeFacingDir(_selector.Transform, _brain.GetTarget().transform) * -1;
            case SideToReach.RELATIVE:
                return Game.Combat.Facing.GetRelativeFacingDir(_selector.Transform, _brain.GetTarget().transform);
            default:
                return Random.Range(0f, 1f) > 0.5f ? 1 : -1;
        }
    }
    
    private void CalculateSpeed()
    {
        switch (movementType)
        {
            case MovementType.WALK_AND_RUN:
                // Only the x gap counts. With the target at x 20 and the character at x 0, the gap
                // of 20 exceeds the default 15 and the character runs, while a gap of exactly 15
                // still walks.
                if (Mathf.Abs(_brain.GetTarget().transform.position.x - _selector.Transform.position.x) >
                    distanceToStartRunning)
                {
                    Run();
                    return;
                }

                Walk();
                return;
            
            case MovementType.ONLY_WALK:
                Walk();
                return;
            
            case MovementType.ONLY_RUN:
                Run();
                return;
            
            default:
                Walk();
                return;
        }
    }
    
    private void Walk()
    {
        _moveAlongPath.Speed = walkSpeed;
        _clipAnimator.PlayAnimation(GetCurrentWalkAnimation(), 0, walkAnimationFps, false);
    }
    
    /// <summary>
    /// direction holds the signs of the step toward the current waypoint. Mathf.Sign gives 1 for
    /// zero, so x is 0 only when no path is ready, and the playing clip is then kept. A facing of 1
    /// with movement of -1 picks the backwards clip.
    /// </summary>
    private string GetCurrentWalkAnimation()
    {
        var facingDir = _selector.FacingDir;
        var direction = _moveAlongPath.GetCurrentMovementDirection();

        if (direction.x == 0)
        {
            return _clipAnimator.CurrentClipName;
        }

        var dirX = direction.x;

        return facingDir != dirX ? walkBackwardsAnimation : walkAnimation;
    }

    
    private void Run()
    {
        _moveAlongPath.Speed = runSpeed;
        _clipAnimator.PlayAnimation("Run", 0, runAnimationFps, false);
    }
    
    private float GetAnimationFps(float normalSpeed)
    {
        return (_moveAlongPath.Speed * 12f) / normalSpeed;
    }
    
    private void OnDrawGizmos()
    {
        if (!Active || _moveAlongPath == null)
        {
            return;
        }
        
        _moveAlongPath.DebugPath();
    }
    
    private void FaceTarget()
    {
        switch (facingMode)
        {
            case FacingMode.TARGET:
                _selector.FaceTo(_brain.GetTarget().transform);
                break;
            case FacingMode.DIRECTION:
                // Faces along the horizontal sign of the next step, so the character looks where
                // it walks rather than at the target.
                Game.Combat.Facing.ToDirection(_selector.Transform, _moveAlongPath.GetCurrentMovementDirection().x);
                break;
            default:
                _selector.FaceTo(_brain.GetTarget().transform);
                break;
        }
    }
    #endregion
}
