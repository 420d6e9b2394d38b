/*
 * Base for components that display an input glyph sprite.
 */
using Services.Input;
using UnityEngine;

namespace ScrapRiders.GameGUI.ControlButtons
{
    public abstract class SpriteSetter : MonoBehaviour
    {
        public abstract void SetGlyph(GlyphResponse glyphResponse);
    }
}
