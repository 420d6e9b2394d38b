// Stand-in for the Unity engine's SortingGroup: the sorting order its renderers are drawn with as
// one unit. Nothing is drawn.
namespace UnityEngine.Rendering
{
    /// <summary>Sorts its children's renderers together.</summary>
    public class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
