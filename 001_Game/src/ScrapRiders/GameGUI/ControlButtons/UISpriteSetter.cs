/*
 * Puts an input glyph's sprite on the required Image, resizing it to the sprite's native size when
 * useNativeSize is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ScrapRiders.GameGUI.ControlButtons
{
    [RequireComponent(typeof(Image))]
    public class UISpriteSetter : SpriteSetter
	{
        //VARIABLES

        private Image _image;
        public bool useNativeSize = true;

        //METHODS

        private void Awake()
        {
            LoadImage();
        }

        public override void SetGlyph(Services.Input.GlyphResponse glyphResponse)
        {
            // Resolving the Image here lets SetGlyph work even if it is called before Awake.
            LoadImage();
            _image.sprite = glyphResponse.sprite;

            if (useNativeSize)
            {
                _image.SetNativeSize();
            }
        }

        private void LoadImage()
        {
            if (!_image)
            {
                _image = GetComponent<Image>();
            }
        }
    }
}
