// Stand-in for the A* Pathfinding Project's AstarPath: the scene's pathfinding object. It holds
// the graphs, scans them (on Awake and when asked), finds the nearest node to a point and works
// out the queued path requests in its Update, calling their callbacks there.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>The pathfinding system of the scene: its graphs and the path queue.</summary>
public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public bool scanOnStartup = true;
    public float maxNearestNodeDistance = 100f;

    readonly Queue<Path> _queue = new Queue<Path>();

    public AstarData data { get; } = new AstarData();
    public NavGraph[] graphs { get { return data.graphs; } }

    void Awake()
    {
        active = this;
        if (scanOnStartup) Scan();
    }

    void OnDestroy()
    {
        if (active == this) active = null;
    }

    /// <summary>Works out the paths queued before this Update; a path queued by one of their callbacks waits for the next.</summary>
    void Update()
    {
        for (int count = _queue.Count; count > 0; count--)
        {
            var path = _queue.Dequeue();
            if (!path.error) path.Calculate(this);
            path.Complete();
        }
    }

    /// <summary>Scans every graph: lays out its nodes and marks which are walkable.</summary>
    public void Scan()
    {
        foreach (var graph in graphs) graph.ScanInternal();
    }

    public void Scan(NavGraph graphToScan)
    {
        graphToScan.ScanInternal();
    }

    public IEnumerable<float> ScanAsync(NavGraph graphToScan)
    {
        return ScanAsync(new[] { graphToScan });
    }

    /// <summary>Scans the graphs (all by default) one by one as the enumeration is walked, giving the share done.</summary>
    public IEnumerable<float> ScanAsync(NavGraph[] graphsToScan = null)
    {
        var all = graphsToScan ?? graphs;
        for (int i = 0; i < all.Length; i++)
        {
            all[i].ScanInternal();
            yield return (i + 1f) / all.Length;
        }
    }

    /// <summary>The walkable node nearest to the point over all graphs, within maxNearestNodeDistance.</summary>
    internal GraphNode GetNearest(Vector3 position)
    {
        GraphNode best = null;
        float bestDistance = maxNearestNodeDistance * maxNearestNodeDistance;
        foreach (var graph in graphs)
        {
            var node = graph.GetNearestWalkable(position);
            if (node == null) continue;
            float d = ((Vector3)node.position - position).sqrMagnitude;
            if (d <= bestDistance)
            {
                best = node;
                bestDistance = d;
            }
        }
        return best;
    }

    /// <summary>Queues a path; it is worked out and called back in the next Update of the active AstarPath.</summary>
    internal static void StartPath(Path path)
    {
        if (active == null)
        {
            Debug.LogError("There is no AstarPath object in the scene or it has not been initialized yet.");
            path.FailWithError("No AstarPath object in the scene");
            return;
        }
        active._queue.Enqueue(path);
    }
}

namespace Pathfinding
{
    /// <summary>The graphs of an AstarPath.</summary>
    public class AstarData
    {
        public NavGraph[] graphs = new NavGraph[0];

        /// <summary>The first grid graph, or null.</summary>
        public GridGraph gridGraph { get { return System.Array.Find(graphs, g => g is GridGraph) as GridGraph; } }

        /// <summary>Adds a new graph of the given type and returns it.</summary>
        public NavGraph AddGraph(System.Type type)
        {
            var graph = (NavGraph)System.Activator.CreateInstance(type);
            var list = new List<NavGraph>(graphs) { graph };
            graphs = list.ToArray();
            return graph;
        }
    }
}
