// Stand-in for the Unity engine's Graphics: draw calls. The stand-in engine draws nothing, so these
// have no effect.
namespace UnityEngine
{
    /// <summary>Copies and draws textures on the GPU; nothing is drawn here.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }

        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { }
    }
}
