// Stand-in for the Unity engine's SceneUtility: the paths of the scenes in the build, which are
// the scenes the start registered, in their order.
namespace UnityEngine.SceneManagement
{
    /// <summary>Scene lookups by build index.</summary>
    public static class SceneUtility
    {
        /// <summary>The scene's asset path, or "" when no scene has that index.</summary>
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= EngineLoop.sceneOrder.Count) return string.Empty;
            return "Assets/Scenes/" + EngineLoop.sceneOrder[buildIndex] + ".unity";
        }
    }
}
