// Stand-in for the Unity engine's RectOffset: the padding of a layout group on each side.
using System;

namespace UnityEngine
{
    /// <summary>Offsets from the left, right, top and bottom edges.</summary>
    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }
}
