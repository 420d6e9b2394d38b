// Stand-in for the Unity engine's ICanvasElement: an element that a canvas rebuilds before it is
// drawn.
namespace UnityEngine.UI
{
    /// <summary>An element rebuilt at the canvas update steps.</summary>
    public interface ICanvasElement
    {
        Transform transform { get; }
        void Rebuild(CanvasUpdate executing);
        void LayoutComplete();
        void GraphicUpdateComplete();
    }

    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }
}
