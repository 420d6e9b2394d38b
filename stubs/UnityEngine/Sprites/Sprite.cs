// Stand-in for the Unity engine's Sprite: a named rectangle of a texture, with its size in
// pixels, pixels per unit and texture. Resources.Load of a sprite whose art is not here gives a blank
// placeholder named after the path, 100 pixels square at 100 pixels per unit.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>A sprite: its rectangle in pixels and its pixels per unit.</summary>
    public class Sprite : Object
    {
        internal Sprite() { }

        public Rect rect { get; internal set; } = new Rect(0f, 0f, 100f, 100f);
        public float pixelsPerUnit { get; internal set; } = 100f;

        /// <summary>The texture the sprite is cut from; blank, the size of its rectangle, when the art is not here.</summary>
        public Texture2D texture { get { return m_Texture ?? (m_Texture = new Texture2D((int)rect.width, (int)rect.height)); } }

        Texture2D m_Texture;

        /// <summary>The sprite's box in its own space, centred on its pivot.</summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, rect.size / pixelsPerUnit); } }

        [ModuleInitializer]
        internal static void RegisterPlaceholder()
        {
            Resources.AddPlaceholder((path, type) => type == typeof(Sprite) ? new Sprite { name = path.Substring(path.LastIndexOf('/') + 1) } : null);
        }
    }
}
