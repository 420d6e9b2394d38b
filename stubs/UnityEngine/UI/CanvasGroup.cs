// Stand-in for the Unity engine's CanvasGroup: the interactable flag and alpha shared by the UI
// elements under it.
namespace UnityEngine
{
    /// <summary>Groups UI elements; Selectables under a group that is not interactable cannot be used.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
    }
}
