// Stand-in for the Unity engine's SpriteMask: the sprite whose shape masks sprites that interact
// with masks. Nothing is drawn.
namespace UnityEngine
{
    /// <summary>Masks sprites by the shape of its sprite.</summary>
    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
