// Stand-in for the A* Pathfinding Project's AILerp: an agent that asks its Seeker for a path to its
// destination (again every repathRate seconds while canSearch) and moves its transform along the
// path at speed units a second while canMove and not isStopped.
using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>Moves its GameObject along A* paths to its destination.</summary>
    [RequireComponent(typeof(Seeker))]
    public class AILerp : MonoBehaviour
    {
        public float repathRate = 0.5f;
        public bool canSearch = true;
        public bool canMove = true;
        public float speed = 3f;

        readonly PathInterpolator _interpolator = new PathInterpolator();
        Seeker _seeker;
        float _lastRepath = float.NegativeInfinity;
        bool _waitingForPath;

        public bool isStopped { get; set; }

        /// <summary>Where the agent heads; infinity (the start) means nowhere.</summary>
        public Vector3 destination { get; set; } = Vector3.positiveInfinity;

        void Awake()
        {
            _seeker = GetComponent<Seeker>();
        }

        void OnDisable()
        {
            _seeker.CancelCurrentPathRequest();
            _waitingForPath = false;
            _interpolator.SetPath(null);
        }

        /// <summary>Requests a path from the current position to the destination.</summary>
        public void SearchPath()
        {
            if (float.IsPositiveInfinity(destination.x)) return;
            _lastRepath = Time.time;
            _waitingForPath = true;
            _seeker.StartPath(transform.position, destination, OnPathComplete);
        }

        void OnPathComplete(Path p)
        {
            _waitingForPath = false;
            if (p.error) return;
            _interpolator.SetPath(p.vectorPath);
        }

        void Update()
        {
            if (canSearch && !_waitingForPath && Time.time - _lastRepath >= repathRate) SearchPath();
            if (!canMove || isStopped || !_interpolator.valid) return;
            _interpolator.distance += speed * Time.deltaTime;
            transform.position = _interpolator.position;
        }
    }
}
