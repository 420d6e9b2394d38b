// Stand-in for the Unity engine's BoxCollider2D: a box of the given size around the offset.
namespace UnityEngine
{
    /// <summary>A box collider.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override void LocalShape(out Vector2 half, out float radius) { half = size * 0.5f; radius = 0f; }
    }
}
