// Stand-in for the Unity engine's QualitySettings: the values the project sets, kept and read back.
namespace UnityEngine
{
    /// <summary>The quality settings.</summary>
    public static class QualitySettings
    {
        /// <summary>Frames waited for each vertical blank; 0 draws without waiting.</summary>
        public static int vSyncCount { get; set; } = 1;
    }
}
