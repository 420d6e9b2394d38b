// Stand-in for the A* Pathfinding Project's GraphNode and Int3: a node of a graph, with its
// position in millimetre integer coordinates and whether it can be walked.
using UnityEngine;

namespace Pathfinding
{
    /// <summary>A node of a grid graph.</summary>
    public class GraphNode
    {
        internal readonly NavGraph graph;
        internal readonly int x, z;

        public Int3 position;
        public bool Walkable { get; set; }

        internal GraphNode(NavGraph graph, int x, int z, Vector3 position, bool walkable)
        {
            this.graph = graph;
            this.x = x;
            this.z = z;
            this.position = (Int3)position;
            Walkable = walkable;
        }
    }

    /// <summary>An integer position: world units times 1000.</summary>
    public struct Int3
    {
        public const int Precision = 1000;

        public int x, y, z;

        public Int3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static explicit operator Int3(Vector3 v)
        {
            return new Int3(Mathf.RoundToInt(v.x * Precision), Mathf.RoundToInt(v.y * Precision), Mathf.RoundToInt(v.z * Precision));
        }

        public static explicit operator Vector3(Int3 i)
        {
            return new Vector3(i.x / (float)Precision, i.y / (float)Precision, i.z / (float)Precision);
        }
    }
}
