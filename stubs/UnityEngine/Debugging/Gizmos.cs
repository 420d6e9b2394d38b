// Stand-in for the Unity engine's Gizmos: the editor's scene-view drawing aids. There is no scene
// view: the colour is kept and the shapes are not drawn.
namespace UnityEngine
{
    /// <summary>Scene-view drawing aids, drawn with the current colour.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }
}
