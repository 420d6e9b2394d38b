// Stand-in for the Unity engine's Gizmos, held here only until the engine stand-in has its own
// (StoryNodesTool.csproj then leaves this file out): DrawIcon draws nothing, as nothing is drawn.
namespace UnityEngine
{
    /// <summary>The editor's scene-view drawing that StoryNodesComponent.OnDrawGizmos calls.</summary>
    internal static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name)
        {
        }
    }
}
