// Stand-in for the Unity engine's RectTransform: anchors, pivot and size delta, and the rectangle
// and anchored position worked out from them and the parent's rectangle.
namespace UnityEngine
{
    /// <summary>The transform of a UI element: a rectangle placed by anchors in its parent's rectangle.</summary>
    public class RectTransform : Transform
    {
        Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 _pivot = new Vector2(0.5f, 0.5f);
        Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin { get { return _anchorMin; } set { Keep(() => _anchorMin = value); } }
        public Vector2 anchorMax { get { return _anchorMax; } set { Keep(() => _anchorMax = value); } }
        public Vector2 pivot { get { return _pivot; } set { Keep(() => _pivot = value); } }
        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }

        /// <summary>The pivot's position relative to the point between the anchors that the pivot picks.</summary>
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference(); }
            set { var p = AnchorReference() + value; localPosition = new Vector3(p.x, p.y, localPosition.z); }
        }

        /// <summary>The rectangle in local space, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                var size = Vector2.Scale(ParentRect().size, _anchorMax - _anchorMin) + _sizeDelta;
                return new Rect(-Vector2.Scale(_pivot, size), size);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
            set
            {
                var offset = value - offsetMin;
                var position = anchoredPosition;
                _sizeDelta -= offset;
                anchoredPosition = position + Vector2.Scale(offset, Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set
            {
                var offset = value - offsetMax;
                var position = anchoredPosition;
                _sizeDelta += offset;
                anchoredPosition = position + Vector2.Scale(offset, _pivot);
            }
        }

        /// <summary>Fills the four corners in world space: bottom left, top left, top right, bottom right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }

        Rect ParentRect() { return parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); }

        Vector2 AnchorReference()
        {
            var r = ParentRect();
            var anchor = new Vector2(Mathf.Lerp(_anchorMin.x, _anchorMax.x, _pivot.x), Mathf.Lerp(_anchorMin.y, _anchorMax.y, _pivot.y));
            return r.min + Vector2.Scale(r.size, anchor);
        }

        /// <summary>Moving the anchors or the pivot keeps the anchored position, as the engine does.</summary>
        void Keep(System.Action change)
        {
            var position = anchoredPosition;
            change();
            anchoredPosition = position;
        }
    }
}
