// Stand-in for the Unity engine's TextMesh: 3D text that keeps what it shows.
namespace UnityEngine
{
    /// <summary>Text drawn in the world; holds its text.</summary>
    public class TextMesh : Component
    {
        public string text = string.Empty;
    }
}
