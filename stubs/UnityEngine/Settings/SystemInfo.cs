// Stand-in for the Unity engine's SystemInfo: what the machine supports.
namespace UnityEngine
{
    /// <summary>The machine's capabilities.</summary>
    public static class SystemInfo
    {
        /// <summary>Image effects are supported by every graphics device the engine still runs on.</summary>
        public static bool supportsImageEffects { get { return true; } }
    }
}
