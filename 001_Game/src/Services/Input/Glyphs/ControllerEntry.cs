/*
 * Asset tying one joystick hardware map to its glyph entries, looked up by element identifier id.
 * The first non-null entry with a matching id wins, and null means no match.
 */
using Rewired.Data.Mapping;
using UnityEngine;

namespace Services.Input.Glyphs
{
    [CreateAssetMenu(fileName = "ControllerEntry", menuName = "ScrapRiders/Controllers/ControllerEntry")]
    public class ControllerEntry : ScriptableObject
    {
        public HardwareJoystickMap joystick;

        public GlyphEntry[] glyphs;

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
