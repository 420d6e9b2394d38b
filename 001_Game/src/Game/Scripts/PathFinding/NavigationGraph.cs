/*
 * A wrapper around the AstarPath component on the same object. It resizes and recenters the first
 * graph as a GridGraph and triggers scans. Each method fetches the component lazily first, so
 * calls also work before Awake. The setters return this for chaining, such as
 * SetDimensions(size).SetCenter(tr) followed by Scan.
 */
using Pathfinding;
using UnityEngine;

namespace Game.Scripts.PathFinding
{
    public class NavigationGraph : MonoBehaviour
    {
        AstarPath _aStarPath;

        void Awake()
        {
            LoadAStartComponent();
        }

        public void Scan()
        {
            LoadAStartComponent();
            _aStarPath.Scan();
        }
        
        public void ScanAsync()
        {
            LoadAStartComponent();
            _aStarPath.ScanAsync();
        }
        
        public NavigationGraph SetDimensions(Vector2 dimension)
        {
            LoadAStartComponent();
            // The as-cast yields null if the first graph is not a GridGraph.
            var grid = _aStarPath.graphs[0] as GridGraph;
            // Node counts round up so the grid covers the whole area. With 10.5 units and a node
            // size of 1, that gives 11 nodes.
            var nodesX = Mathf.CeilToInt(dimension.x / grid.nodeSize);
            var nodesY = Mathf.CeilToInt(dimension.y / grid.nodeSize);
            grid.SetDimensions(nodesX, nodesY, grid.nodeSize);
            return this;
        }

        public NavigationGraph SetCenter(Transform tr)
        {
            return SetCenter(tr.position);
        }

        public NavigationGraph SetCenter(Vector3 centerPosition)
        {
            LoadAStartComponent();
            var grid = (_aStarPath.graphs[0] as GridGraph);
            grid.center = centerPosition;
            return this;
        }

        private void LoadAStartComponent()
        {
            if (!_aStarPath)
            {
                _aStarPath = GetComponent<AstarPath>();
            }
        }
    }
}
