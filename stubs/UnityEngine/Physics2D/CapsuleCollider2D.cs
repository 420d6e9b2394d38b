// Stand-in for the Unity engine's CapsuleCollider2D: a box of the given size with its short
// sides rounded, lying along its direction.
namespace UnityEngine
{
    /// <summary>A capsule collider: a segment along its direction, rounded by half the short side.</summary>
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1f);
        public CapsuleDirection2D direction { get; set; }

        internal override void LocalShape(out Vector2 half, out float radius)
        {
            if (direction == CapsuleDirection2D.Vertical)
            {
                radius = size.x * 0.5f;
                half = new Vector2(0f, Mathf.Max(0f, size.y * 0.5f - radius));
            }
            else
            {
                radius = size.y * 0.5f;
                half = new Vector2(Mathf.Max(0f, size.x * 0.5f - radius), 0f);
            }
        }
    }

    public enum CapsuleDirection2D { Vertical, Horizontal }
}
