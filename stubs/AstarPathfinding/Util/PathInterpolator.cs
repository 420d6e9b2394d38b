// Stand-in for the A* Pathfinding Project's PathInterpolator: a point moving along a list of
// points by distance.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding.Util
{
    /// <summary>Walks a polyline: the distance travelled gives the position on it.</summary>
    public class PathInterpolator
    {
        List<Vector3> _points;
        float _distance;

        public bool valid { get { return _points != null && _points.Count > 0; } }

        public float totalDistance
        {
            get
            {
                float total = 0f;
                for (int i = 1; i < _points.Count; i++) total += Vector3.Distance(_points[i - 1], _points[i]);
                return total;
            }
        }

        /// <summary>The distance travelled from the first point, kept between 0 and the path's length.</summary>
        public float distance
        {
            get { return _distance; }
            set { _distance = Mathf.Clamp(value, 0f, totalDistance); }
        }

        public float remainingDistance { get { return totalDistance - _distance; } }

        public Vector3 position
        {
            get
            {
                float left = _distance;
                for (int i = 1; i < _points.Count; i++)
                {
                    float segment = Vector3.Distance(_points[i - 1], _points[i]);
                    if (left <= segment) return segment > 0f ? Vector3.Lerp(_points[i - 1], _points[i], left / segment) : _points[i];
                    left -= segment;
                }
                return _points[_points.Count - 1];
            }
        }

        public void SetPath(List<Vector3> points)
        {
            _points = points;
            _distance = 0f;
        }
    }
}
