// Stand-in for the Unity engine's LayoutRebuilder: lays out a UI hierarchy at once instead of at
// the next canvas update.
namespace UnityEngine.UI
{
    /// <summary>Immediate layout of the layout groups under a RectTransform.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            foreach (var group in layoutRoot.GetComponentsInChildren<HorizontalOrVerticalLayoutGroup>()) group.SetLayout();
        }
    }
}
