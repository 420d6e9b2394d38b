/*
 * Result of a glyph lookup: whether a sprite was found, and whether it must be shown together with
 * a text label.
 */
using UnityEngine;

namespace Services.Input
{
    public struct GlyphResponse
    {
        public bool valid;
        public Sprite sprite;
        public bool needsKeyCodeLabel;
        public string glyphLabel;

        public static GlyphResponse Invalid()
        {
            return new GlyphResponse() {valid = false};
        }

        public static GlyphResponse WithLabelNeeded(Sprite sprite, string glyphLabel)
        {
            // Sets needsKeyCodeLabel so the caller knows glyphLabel must be shown with the sprite.
            return new GlyphResponse {valid = true, sprite = sprite, needsKeyCodeLabel = true, glyphLabel = glyphLabel};
        }

        public static GlyphResponse WithoutLabelNeeded(Sprite sprite)
        {
            // glyphLabel stays null here.
            return new GlyphResponse {valid = true, sprite = sprite, needsKeyCodeLabel = false};
        }
    }
}
