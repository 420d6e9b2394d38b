// Stand-in for the Unity engine's Selectable: interactable (with the CanvasGroups above it),
// Select through the current EventSystem, and navigation to a neighbour on a move.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A UI element that the event system can select and navigate between.</summary>
    public class Selectable : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        static readonly List<Selectable> _selectables = new List<Selectable>();
        [SerializeField] bool _interactable = true;
        [SerializeField] ColorBlock _colors = ColorBlock.defaultColorBlock;

        [SerializeField] Navigation _navigation = Navigation.defaultNavigation;

        public Navigation navigation { get { return _navigation; } set { _navigation = value; } }
        public ColorBlock colors { get { return _colors; } set { _colors = value; } }

        /// <summary>Turning it off while selected clears the current selection, as the engine does.</summary>
        public bool interactable
        {
            get { return _interactable; }
            set
            {
                _interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }

        /// <summary>Interactable itself and under no CanvasGroup that forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!_interactable) return false;
            foreach (var group in GetComponentsInParent<CanvasGroup>()) if (!group.interactable) return false;
            return true;
        }

        protected override void OnEnable() { _selectables.Add(this); }
        protected override void OnDisable() { _selectables.Remove(this); }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        /// <summary>Selection shows as a colour transition in the engine; nothing is drawn here.</summary>
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }

        /// <summary>Selects the neighbour in the move's direction, if there is an active one.</summary>
        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Up: next = FindSelectableOnUp(); break;
                case MoveDirection.Down: next = FindSelectableOnDown(); break;
                case MoveDirection.Left: next = FindSelectableOnLeft(); break;
                case MoveDirection.Right: next = FindSelectableOnRight(); break;
            }
            if (next != null && next.IsActive()) eventData.selectedObject = next.gameObject;
        }

        public virtual Selectable FindSelectableOnUp() { return Find(navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up); }
        public virtual Selectable FindSelectableOnDown() { return Find(navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down); }
        public virtual Selectable FindSelectableOnLeft() { return Find(navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left); }
        public virtual Selectable FindSelectableOnRight() { return Find(navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right); }

        Selectable Find(Selectable explicitTarget, Navigation.Mode axis, Vector3 direction)
        {
            var mode = navigation.mode;
            if (mode == Navigation.Mode.Explicit) return explicitTarget;
            return (mode & axis) != 0 ? FindSelectable(transform.rotation * direction) : null;
        }

        /// <summary>The engine's automatic navigation: the interactable Selectable that lies most
        /// in the direction from this one's edge, nearer ones scoring higher.</summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            var localDir = Quaternion.Inverse(transform.rotation) * dir;
            var pos = transform.TransformPoint(PointOnRectEdge(transform as RectTransform, localDir));
            float best = float.NegativeInfinity;
            Selectable pick = null;
            _selectables.RemoveAll(s => s == null);
            foreach (var sel in _selectables)
            {
                if (sel == this || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None) continue;
                var selRect = sel.transform as RectTransform;
                var center = selRect != null ? (Vector3)selRect.rect.center : Vector3.zero;
                var toSel = sel.transform.TransformPoint(center) - pos;
                float dot = Vector3.Dot(dir, toSel);
                if (dot <= 0f) continue;
                float score = dot / toSel.sqrMagnitude;
                if (score > best) { best = score; pick = sel; }
            }
            return pick;
        }

        static Vector3 PointOnRectEdge(RectTransform rect, Vector2 dir)
        {
            if (rect == null) return Vector3.zero;
            if (dir != Vector2.zero) dir /= Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
            var r = rect.rect;
            return r.center + Vector2.Scale(r.size, dir * 0.5f);
        }
    }
}
