// Stand-in for the Unity engine's RaycastHit2D: what a ray or shape cast hit, and where; a hit
// with no collider (the default) is false.
namespace UnityEngine
{
    /// <summary>The result of a cast: the collider hit, the contact point and normal, and how far along.</summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Vector2 centroid { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }
}
