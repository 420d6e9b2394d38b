// Stand-in for the Unity engine's ParticleSystemRenderer: its renderer members (sortingOrder)
// come from Renderer. Nothing is drawn.
namespace UnityEngine
{
    /// <summary>The renderer of a particle system.</summary>
    public class ParticleSystemRenderer : Renderer
    {
    }
}
