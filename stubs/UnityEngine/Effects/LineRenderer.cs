// Stand-in for the Unity engine's LineRenderer: the points of the line (two by default). Its
// renderer members come from Renderer. Nothing is drawn.
namespace UnityEngine
{
    /// <summary>A line through its points.</summary>
    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[2];

        /// <summary>Width at the first and at the last point.</summary>
        public float startWidth = 1f, endWidth = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            _positions[index] = position;
        }
    }
}
