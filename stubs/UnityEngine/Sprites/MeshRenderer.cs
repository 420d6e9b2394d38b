// Stand-in for the Unity engine's MeshRenderer: its renderer members (enabled, materials) come
// from Renderer. Nothing is drawn.
namespace UnityEngine
{
    /// <summary>Renders a mesh (a 2D Toolkit sprite renders through one).</summary>
    public class MeshRenderer : Renderer
    {
    }
}
