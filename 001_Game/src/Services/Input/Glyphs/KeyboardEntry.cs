/*
 * Asset holding keyboard glyph entries and the blank key sprite. GetGlyph returns the first
 * non-null entry whose element id matches, or null.
 */
using UnityEngine;

namespace Services.Input.Glyphs
{
    [CreateAssetMenu(fileName = "KeyboardEntry", menuName = "ScrapRiders/Controllers/KeyboardEntry")]
    public class KeyboardEntry : ScriptableObject
    {
        public GlyphEntry[] glyphs;
        public Sprite emptyKeySprite;
        public GlyphEntry GetGlyph(int elementIdentifierId)
        {
            foreach (GlyphEntry glyph in glyphs)
            {
                if (glyph != null && glyph.elementIdentifierId == elementIdentifierId)
                    return glyph;
            }

            return null;
        }
    }
}
