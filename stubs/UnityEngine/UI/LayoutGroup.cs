// Stand-in for the Unity engine's horizontal and vertical layout groups: they place the active
// children one after another from the upper left, inside the padding and with spacing between.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Places its active children in a row or a column; each child keeps its own size.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
    {
        [SerializeField] RectOffset _padding = new RectOffset();
        [SerializeField] float _spacing;

        public RectOffset padding { get { return _padding; } set { _padding = value; } }
        public float spacing { get { return _spacing; } set { _spacing = value; } }

        protected abstract bool vertical { get; }

        /// <summary>The engine lays out again at each canvas update, after LateUpdate.</summary>
        protected virtual void LateUpdate() { SetLayout(); }

        internal void SetLayout()
        {
            float along = vertical ? _padding.top : _padding.left;
            foreach (Transform t in transform)
            {
                if (!(t is RectTransform child) || !child.gameObject.activeInHierarchy) continue;
                var size = child.rect.size;
                child.anchorMin = child.anchorMax = new Vector2(0f, 1f);
                var topLeft = vertical ? new Vector2(_padding.left, along) : new Vector2(along, _padding.top);
                child.anchoredPosition = new Vector2(topLeft.x + child.pivot.x * size.x, -(topLeft.y + (1f - child.pivot.y) * size.y));
                along += (vertical ? size.y : size.x) + _spacing;
            }
        }
    }

    /// <summary>Lays its children out left to right.</summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool vertical { get { return false; } }
    }

    /// <summary>Lays its children out top to bottom.</summary>
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool vertical { get { return true; } }
    }
}
