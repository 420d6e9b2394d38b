// Stand-in for the Unity engine's SpriteRenderer: the sprite it shows, its tint, vertical flip, size and
// mask interaction. Nothing is drawn.
namespace UnityEngine
{
    /// <summary>Shows a sprite, tinted and sized.</summary>
    public class SpriteRenderer : Renderer
    {
        Sprite _sprite;

        public Color color { get; set; } = Color.white;
        public bool flipY { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }

        /// <summary>The drawn size; setting a sprite resets it to the sprite's size, as in the engine.</summary>
        public Vector2 size { get; set; }

        public Sprite sprite
        {
            get { return _sprite; }
            set
            {
                _sprite = value;
                if (value != null) size = value.bounds.size;
            }
        }

        internal override Bounds WorldBounds() { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); }
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }
}
