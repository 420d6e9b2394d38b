// Stand-in for the A* Pathfinding Project's Path and ABPath: a request from a start point to an end
// point, worked out by A* over the walkable nodes of the graph nearest to both, with the heuristic
// that the request names; the result is the node list and the points along it.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    /// <summary>How A* estimates the cost left to the target.</summary>
    public enum Heuristic { Manhattan, DiagonalManhattan, Euclidean, None }

    /// <summary>A path request and, once done, its result.</summary>
    public abstract class Path
    {
        bool _done;

        public List<GraphNode> path = new List<GraphNode>();
        public List<Vector3> vectorPath = new List<Vector3>();
        public Heuristic heuristic = Heuristic.Euclidean;
        public OnPathDelegate callback;

        public bool error { get; private set; }
        public string errorLog { get; private set; } = string.Empty;

        public bool IsDone() { return _done; }

        internal void FailWithError(string message)
        {
            error = true;
            errorLog += message;
        }

        internal abstract void Calculate(AstarPath astar);

        internal void Complete()
        {
            _done = true;
            callback?.Invoke(this);
        }
    }

    /// <summary>A path from one point to another.</summary>
    public class ABPath : Path
    {
        public Vector3 startPoint;
        public Vector3 endPoint;
        public GraphNode startNode;
        public GraphNode endNode;

        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            return new ABPath { startPoint = start, endPoint = end, callback = callback };
        }

        internal override void Calculate(AstarPath astar)
        {
            startNode = astar.GetNearest(startPoint);
            endNode = astar.GetNearest(endPoint);
            if (startNode == null) { FailWithError("Couldn't find a node close to the start point"); return; }
            if (endNode == null) { FailWithError("Couldn't find a node close to the end point"); return; }
            if (startNode.graph != endNode.graph) { FailWithError("There is no valid path to the target"); return; }

            var cost = new Dictionary<GraphNode, float> { [startNode] = 0f };
            var parent = new Dictionary<GraphNode, GraphNode>();
            var closed = new HashSet<GraphNode>();
            var open = new PriorityQueue<GraphNode, float>();
            open.Enqueue(startNode, Estimate(startNode));
            while (open.TryDequeue(out var node, out _))
            {
                if (node == endNode)
                {
                    for (var n = endNode; n != null; n = parent.TryGetValue(n, out var p) ? p : null) path.Add(n);
                    path.Reverse();
                    foreach (var n in path) vectorPath.Add((Vector3)n.position);
                    return;
                }
                if (!closed.Add(node)) continue;
                foreach (var link in node.graph.Connections(node))
                {
                    float g = cost[node] + link.Value;
                    if (closed.Contains(link.Key) || (cost.TryGetValue(link.Key, out var known) && known <= g)) continue;
                    cost[link.Key] = g;
                    parent[link.Key] = node;
                    open.Enqueue(link.Key, g + Estimate(link.Key));
                }
            }
            FailWithError("There is no valid path to the target");
        }

        float Estimate(GraphNode node)
        {
            var d = (Vector3)endNode.position - (Vector3)node.position;
            float ax = Mathf.Abs(d.x), ay = Mathf.Abs(d.y);
            switch (heuristic)
            {
                case Heuristic.Manhattan: return ax + ay;
                case Heuristic.DiagonalManhattan: return Mathf.Max(ax, ay) + (1.41421356f - 1f) * Mathf.Min(ax, ay);
                case Heuristic.Euclidean: return Mathf.Sqrt(ax * ax + ay * ay);
                default: return 0f;
            }
        }
    }
}
