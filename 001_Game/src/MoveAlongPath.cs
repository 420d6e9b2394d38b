/*
 * Moves a transform along a path from the A* Seeker, one waypoint at a time. Perform starts a
 * request from the current position. OnPathCreated accepts the result only if it ends within 1
 * unit of the target, and then sets PathReady. Update, called from the states' fixed updates,
 * steps toward the current waypoint in CONTINUOUS mode or leaves movement to AddImpulse in IMPULSE
 * mode. It advances the index as each waypoint is reached and reports completion at the last one.
 */
using System;
using Game.Combat;
using Pathfinding;
using UnityEngine;

public class MoveAlongPath
{
    public enum MovementType
    {
        CONTINUOUS = 0,
        IMPULSE = 1,
    }

    public bool PathReady { get; private set; }
    public float Speed { get; set; }
    /// <summary>
    /// Reads _path, so it needs a prior Perform call. It is true once the index points at the final
    /// node.
    /// </summary>
    public bool IsCompleted => _currentWayPointIndex >= _path.path.Count - 1;
    private Vector3 CurrentWayPointPosition => (Vector3) _path.path[_currentWayPointIndex].position;

    private readonly Seeker _seeker;
    private readonly Transform _transform;
    private Vector3 _targetPos;

    private readonly Action _onPathNotAvailable;
    private readonly Action _onPathReady;
    private readonly Action _onPathCompleted;
    private readonly Action<Vector3> _onWayPointReached;

    private Path _path;
    private int _currentWayPointIndex;
    private readonly MovementType _movementType;
    private readonly float _nearDelta;
    private readonly Heuristic _heuristic;
    
    /// <summary>
    /// Takes the transform from the selector, and is the only constructor that accepts an
    /// onPathReady callback.
    /// </summary>
    public MoveAlongPath(Seeker seeker, 
        Selector selector,
        Action onPathNotAvailable, 
        Action onPathCompleted, 
        Action<Vector3> onWaypointReached = null, 
        float speed = 6f, 
        MovementType movementType = MovementType.CONTINUOUS, 
        float nearDelta = 0.1f, 
        Heuristic heuristic = Heuristic.DiagonalManhattan,
        Action onPathReady = null)
    {
        _seeker = seeker;
        _transform = selector.Transform;

        _onPathNotAvailable = onPathNotAvailable;
        _onPathCompleted = onPathCompleted;
        _onWayPointReached = onWaypointReached;
        _onPathReady = onPathReady;

        _currentWayPointIndex = 0;
        _movementType = movementType;
        _nearDelta = nearDelta;
        _heuristic = heuristic;

        Speed = speed;
    }
    
    public MoveAlongPath(Seeker seeker, 
        Transform transform,
        Action onPathNotAvailable, 
        Action onPathCompleted, 
        Action<Vector3> onWaypointReached = null, 
        float speed = 6f, 
        MovementType movementType = MovementType.CONTINUOUS, 
        float nearDelta = 0.1f, 
        Heuristic heuristic = Heuristic.DiagonalManhattan)
    {
        _seeker = seeker;
        _transform = transform;

        _onPathNotAvailable = onPathNotAvailable;
        _onPathCompleted = onPathCompleted;
        _onWayPointReached = onWaypointReached;

        _currentWayPointIndex = 0;
        _movementType = movementType;
        _nearDelta = nearDelta;
        _heuristic = heuristic;

        Speed = speed;
    }

    public void Perform(Vector3 targetPos)
    {
        PathReady = false;
        // Clears readiness and restarts from the first waypoint, so Update and AddImpulse stop
        // moving until the new path is accepted.
        _currentWayPointIndex = 0;
        _targetPos = targetPos;
        
        _path = ABPath.Construct(_transform.position, _targetPos, null);
        _path.heuristic = _heuristic;
        _seeker.StartPath(_path, OnPathCreated);
    }

    public void Update()
    {
        if (!PathReady)
        {
            return;
        }

        // Captured before moving, so the nearness test below uses the waypoint targeted in this
        // step.
        var wayPointPos = CurrentWayPointPosition;
        
        if(_movementType == MovementType.CONTINUOUS)
        {
            ContinuousMovement();
        }

        if (!Movement.IsNear(_transform, wayPointPos, _nearDelta))
        {
            return;
        }

        // Reaching a middle waypoint advances the index and reports the new one. At the last
        // waypoint the index stays put, so completion is reported on every Update while the
        // transform remains near it.
        if (_currentWayPointIndex < _path.path.Count - 1)
        {
            _currentWayPointIndex++;
            _onWayPointReached?.Invoke(CurrentWayPointPosition);
        }
        else
        {
            _onPathCompleted?.Invoke();
        }
    }

    public void AddImpulse(float force)
    {
        if (!PathReady || _movementType != MovementType.IMPULSE)
        {
            return;
        }
        
        // force takes the place that Speed has in ContinuousMovement, moving toward the current
        // waypoint once per call.
        Movement.MoveTo(_transform, CurrentWayPointPosition, force, Movement.Restriction.None);
    }
    
    private void ContinuousMovement()
    {
        Movement.MoveTo(_transform, CurrentWayPointPosition, Speed, Movement.Restriction.None);
    }

    private void OnPathCreated(Path path)
    {
        var pathSize = path.path.Count;
        if (pathSize == 0)
        {
            _onPathNotAvailable?.Invoke();
            return;
        }


        // A path that stops short of the target, for example ending 1.5 units away, counts as
        // unavailable. On success the ready callback runs before PathReady is set.
        if (Vector3.Distance(_targetPos, (Vector3) path.path[pathSize - 1].position) <= 1f)
        {
            _onPathReady?.Invoke();
            PathReady = true;
            return;
        }
        
        _onPathNotAvailable?.Invoke();
    }

    public Vector2Int GetCurrentMovementDirection()
    {
        if (!PathReady)
        {
            return Vector2Int.zero;
        }
        
        var currentPos = CurrentWayPointPosition;
        // Mathf.Sign returns 1 for zero, so each component is 1 or -1 once a path is ready; only
        // the not-ready case gives zero.
        var direction = (currentPos - _transform.position).normalized;

        return new Vector2Int((int)Mathf.Sign(direction.x), (int)Mathf.Sign(direction.y));
    }

    public void DrawGizmos(bool status)
    {
        _seeker.drawGizmos = status;
    }

    public void DebugPath()
    {
        if (_path == null || _path.path.Count == 0)
        {
            return;
        }
        
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(_targetPos, 0.2f);

        var points = _path.path;
        for (int i = 0, size = points.Count; i < size; i++)
        {
            var pos = (Vector3) _path.path[i].position;
            // The final node is drawn magenta even when it is the current one; the target is the
            // green sphere.
            Gizmos.color = (i == _currentWayPointIndex) ? Color.red : Color.yellow;
            
            if (i == size - 1)
            {
                Gizmos.color = Color.magenta;
            }
            
            Gizmos.DrawSphere(pos, 0.2f);
        }
    }
}
