// Stand-in for the Unity engine's CircleCollider2D: a circle of the given radius around the offset.
namespace UnityEngine
{
    /// <summary>A circle collider.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override void LocalShape(out Vector2 half, out float r) { half = Vector2.zero; r = radius; }
    }
}
