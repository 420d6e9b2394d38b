// Stand-in for the Unity engine's Cursor: whether the mouse cursor is shown, kept and read back.
namespace UnityEngine
{
    /// <summary>The mouse cursor.</summary>
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
