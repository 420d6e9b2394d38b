// Stand-in for TextMesh Pro's TMP_Text: the text, its colour and font size, and the size it
// takes when laid out (measured with a fixed advance per character, since no font is loaded).
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TMPro
{
    /// <summary>Base of the TextMesh Pro text components.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class TMP_Text : UIBehaviour
    {
        /// <summary>Advance of a character and height of a line, in units of the font size.</summary>
        const float Advance = 0.5f, LineHeight = 1.2f;
        static readonly Regex Tag = new Regex("<[^>]*>");

        [SerializeField] string _text = string.Empty;
        [SerializeField] Color _color = Color.white;
        [SerializeField] float _fontSize = 36f;

        public virtual string text { get { return _text; } set { _text = value ?? string.Empty; } }
        public virtual Color color { get { return _color; } set { _color = value; } }
        public float fontSize { get { return _fontSize; } set { _fontSize = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public void SetText(string sourceText) { text = sourceText; }

        /// <summary>The mesh is rebuilt for drawing in the engine; sizes here are measured when read.</summary>
        public void ForceMeshUpdate() { }

        /// <summary>Width of the longest line, rich text tags left out.</summary>
        public float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (var line in Lines(float.PositiveInfinity)) widest = Mathf.Max(widest, line.Length * Advance * _fontSize);
                return widest;
            }
        }

        /// <summary>Height of the lines, wrapped at words to the width of the text's rectangle.</summary>
        public float preferredHeight
        {
            get
            {
                var width = rectTransform.rect.width;
                return Lines(width > 0f ? width : float.PositiveInfinity).Length * LineHeight * _fontSize;
            }
        }

        string[] Lines(float width)
        {
            int perLine = Mathf.Max(1, float.IsPositiveInfinity(width) ? int.MaxValue : (int)(width / (Advance * _fontSize)));
            var lines = new List<string>();
            var visible = Tag.Replace(_text, string.Empty);
            if (visible.Length == 0) return lines.ToArray();
            foreach (var paragraph in visible.Split('\n'))
            {
                var line = string.Empty;
                foreach (var word in paragraph.Split(' '))
                {
                    if (line.Length > 0 && line.Length + 1 + word.Length > perLine) { lines.Add(line); line = word; }
                    else line = line.Length > 0 ? line + " " + word : word;
                }
                lines.Add(line);
            }
            return lines.ToArray();
        }
    }
}
