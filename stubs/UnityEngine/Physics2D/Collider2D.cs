// Stand-in for the Unity engine's Collider2D: the shape that the 2D physics tests, a trigger or
// a solid one. Every shape is an axis-aligned box rounded by a radius (see Physics2D.Shape).
namespace UnityEngine
{
    /// <summary>A 2D collider: its shape, offset and whether it is a trigger.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public bool usedByEffector { get; set; }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        /// <summary>The world box around the shape.</summary>
        public Bounds bounds
        {
            get
            {
                var s = Shape();
                return new Bounds(new Vector3(s.center.x, s.center.y, transform.position.z), (s.half + Vector2.one * s.radius) * 2f);
            }
        }

        /// <summary>The half extents and radius of the shape before the transform's scale.</summary>
        internal virtual void LocalShape(out Vector2 half, out float radius) { half = Vector2.zero; radius = 0f; }

        /// <summary>The shape in the world: offset and scale applied, rotation left out.</summary>
        internal Physics2D.Shape Shape()
        {
            LocalShape(out var half, out var radius);
            var scale = transform.lossyScale;
            float sx = Mathf.Abs(scale.x), sy = Mathf.Abs(scale.y);
            return new Physics2D.Shape(transform.TransformPoint(offset), new Vector2(half.x * sx, half.y * sy), radius * Mathf.Max(sx, sy));
        }

        /// <summary>The colliders that overlap this one and pass the filter.</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            return Physics2D.OverlapCollider(this, contactFilter, results);
        }

        /// <summary>True while the last physics step found this collider in contact with the other.</summary>
        public bool IsTouching(Collider2D collider) { return Physics2D.Touching(this, collider); }
    }

    /// <summary>Stand-in for the Unity engine's Collision2D: the two colliders of a contact.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Rigidbody2D otherRigidbody { get { return otherCollider != null ? otherCollider.attachedRigidbody : null; } }
        public int contactCount { get { return contacts.Length; } }
        public ContactPoint2D GetContact(int index) { return contacts[index]; }
    }

    /// <summary>Where two colliders touch, and the normal there.</summary>
    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }
}
