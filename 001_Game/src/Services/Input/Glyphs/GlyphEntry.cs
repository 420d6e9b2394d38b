/*
 * Serializable glyph record for one controller element, with optional sprites for the positive and
 * negative halves of an axis.
 */
using System;
using UnityEngine;
using Rewired;

namespace Services.Input.Glyphs
{
    [Serializable]
    public class GlyphEntry
    {
        public int elementIdentifierId;
        public Sprite glyph;
        public Sprite glyphPos;
        public Sprite glyphNeg;

        public Sprite GetGlyph(AxisRange axisRange)
        {
            Sprite response;
            switch (axisRange)
            {
                case AxisRange.Full:
                response = glyph;
                break;
                case AxisRange.Positive:
                // A missing half-axis sprite falls back to the full glyph. Unity's != null also
                // treats a destroyed sprite as missing.
                response = glyphPos != null ? glyphPos : glyph;
                break;
                case AxisRange.Negative:
                response = glyphNeg != null ? glyphNeg : glyph;
                break;
                default:
                response = null;
                break;
            }
            return response;
        }
    }
}
