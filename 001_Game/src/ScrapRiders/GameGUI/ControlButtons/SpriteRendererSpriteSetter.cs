/*
 * Puts a glyph's sprite on the SpriteRenderer of the same object, fetching the renderer lazily so
 * SetGlyph works whether or not Awake has run.
 */
using Services.Input;
using UnityEngine;

namespace ScrapRiders.GameGUI.ControlButtons
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteRendererSpriteSetter : SpriteSetter
    {
        private SpriteRenderer _spriteRenderer;

        private void Awake()
        {
            LoadSpriteRenderer();
        }

        public override void SetGlyph(GlyphResponse glyphResponse)
        {
            LoadSpriteRenderer();

            _spriteRenderer.sprite = glyphResponse.sprite;
        }

        /// <summary>
        /// Caches the renderer after the first lookup.
        /// </summary>
        private void LoadSpriteRenderer()
        {
            if (_spriteRenderer)
            {
                return;
            }

            _spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }
}
