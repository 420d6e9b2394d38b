// Stand-in for the Unity engine's Canvas: the root of a UI hierarchy, keeping how and in which
// order it is drawn (nothing is drawn here).
namespace UnityEngine
{
    /// <summary>The root of a UI hierarchy and its drawing settings.</summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public float planeDistance { get; set; } = 100f;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
}
