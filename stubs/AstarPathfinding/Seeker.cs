// Stand-in for the A* Pathfinding Project's Seeker: a component that sends its owner's path
// requests to AstarPath, keeps only the latest one, and calls back with its points moved to the
// closest spots on the first and last nodes (its start-end modifier).
using UnityEngine;

namespace Pathfinding
{
    /// <summary>Requests paths for its GameObject and hands back the latest one.</summary>
    public class Seeker : MonoBehaviour
    {
        public bool drawGizmos = true;

        Path _path;
        OnPathDelegate _callback;

        /// <summary>Queues the path, cancelling the one still pending; the callback gets it when done.</summary>
        public Path StartPath(Path p, OnPathDelegate callback = null)
        {
            CancelCurrentPathRequest();
            _path = p;
            _callback = callback;
            p.callback += OnPathComplete;
            AstarPath.StartPath(p);
            return p;
        }

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            return StartPath(ABPath.Construct(start, end), callback);
        }

        public void CancelCurrentPathRequest()
        {
            if (_path != null && !_path.IsDone()) _path.FailWithError("Canceled by script (Seeker.CancelCurrentPathRequest)");
        }

        void OnPathComplete(Path p)
        {
            if (p != _path) return;
            if (!p.error && p is ABPath ab && p.vectorPath.Count > 0)
            {
                p.vectorPath[0] = ClosestOnNode(ab.startNode, ab.startPoint);
                p.vectorPath[p.vectorPath.Count - 1] = ClosestOnNode(ab.endNode, ab.endPoint);
            }
            _callback?.Invoke(p);
        }

        static Vector3 ClosestOnNode(GraphNode node, Vector3 point)
        {
            var center = (Vector3)node.position;
            float half = ((GridGraph)node.graph).nodeSize * 0.5f;
            return new Vector3(Mathf.Clamp(point.x, center.x - half, center.x + half), Mathf.Clamp(point.y, center.y - half, center.y + half), center.z);
        }
    }
}
