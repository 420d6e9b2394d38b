/*
 * Development view that shows the glyph of whichever keyboard key is being held, polling all keys
 * each frame. Keys with a glyph show it at native size. Keys without one show the empty key
 * sprite, with the key's name on a label sized to that sprite.
 */
using Rewired;
using Services.Input.Glyphs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scenes.Development
{
    public class ShowGlyphOnPress : MonoBehaviour
    {
        public ControllerGlyphs controllerGlyphsCollection;
        public GameObject keyLabelPrefab;

        private Image _image;
        private TextMeshProUGUI _keyLabel;

        private void Awake()
        {
            _image = GetComponent<Image>();
            // The label is parented here, keeping its world position.
            var keyLabelObject = Instantiate(keyLabelPrefab, transform, true);
            keyLabelObject.name = "KeyLabel";
            _keyLabel = keyLabelObject.GetComponent<TextMeshProUGUI>();
        }

        private void Update()
        {
            var keyboard = ReInput.controllers.Keyboard;
            for (var i = 0; i < keyboard.buttonCount; i++)
            {
                var button = keyboard.Buttons[i];
                if(!button.value) continue;

                // With several keys held, the last one in button order is the one left on screen.
                var glyph = controllerGlyphsCollection.GetGlyph(keyboard, button.id);
                if(glyph == null)
                {
                    SetIcon(controllerGlyphsCollection.EmptyKeySprite, button.elementIdentifier.name);
                }
                else
                {
                    SetIcon(glyph.glyph);
                }
            }
        }

        private void SetIcon(Sprite sprite, string text = null)
        {
            _image.sprite = sprite;
            _image.SetNativeSize();

            ActivateKeyLabelWith(text);
        }

        private void ActivateKeyLabelWith(string text)
        {
            _keyLabel.text = text;
            
            var sprite = controllerGlyphsCollection.EmptyKeySprite;
            var rectTransform = _keyLabel.GetComponent<RectTransform>();
            // Converts pixels to units: a 64×64 sprite at 100 pixels per unit gives 0.64×0.64.
            rectTransform.sizeDelta = sprite.rect.size / sprite.pixelsPerUnit;
            rectTransform.localPosition = new Vector2(0, 1.5f);

            _keyLabel.gameObject.SetActive(true);
        }
    }
}
