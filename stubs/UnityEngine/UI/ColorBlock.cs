// Stand-in for the Unity engine's ColorBlock: the colours a Selectable shows in its states.
using System;

namespace UnityEngine.UI
{
    /// <summary>The tint colours of a Selectable, normal and highlighted.</summary>
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;

        public static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { normalColor = Color.white, highlightedColor = new Color32(245, 245, 245, 255) }; }
        }
    }
}
