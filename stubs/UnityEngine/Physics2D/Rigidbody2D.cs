// Stand-in for the Unity engine's Rigidbody2D: a body that the 2D physics moves each fixed step
// by its velocity (and gravity when dynamic), or to where MovePosition asked.
namespace UnityEngine
{
    /// <summary>A body that the physics moves: dynamic (with gravity), kinematic or static.</summary>
    public class Rigidbody2D : Component
    {
        internal Vector2? moveTarget;

        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;

        /// <summary>A body that is not simulated takes no part in the physics: it neither moves nor touches.</summary>
        public bool simulated { get; set; } = true;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>Moves the body to the position during the next physics step.</summary>
        public void MovePosition(Vector2 position) { moveTarget = position; }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
}
