// Stand-in for the Unity engine's RenderTexture: a texture that a camera renders into.
namespace UnityEngine
{
    /// <summary>A render target of a given size.</summary>
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }
}
