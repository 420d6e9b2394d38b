/*
 * Shows the controller or keyboard glyph for one Rewired action on this object and keeps it
 * current. Awake picks a sprite setter to match the renderer on the object and creates a text
 * label child. SetIcon then asks InputService for the action's glyph, passes it to the setter, and
 * shows the label only when the glyph needs a key name written on it. SetIcon runs on enable, at
 * Start, and whenever a controller connects or the active controller changes.
 */
using Services.Input;
using Services.Input.Glyphs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ScrapRiders.GameGUI.ControlButtons
{
    public class PlatformKeyPadSetter : MonoBehaviour
    {
        public ControllerGlyphs controllerGlyphsCollection;

        public GameObject keyLabelPrefab;

        [Rewired.ActionIdProperty(typeof(Services.Input.RewiredConsts.Action))]
        public int rewiredAction;

        private TextMeshProUGUI _keyLabel;

        private SpriteSetter _spriteSetter;

        private void Awake()
        {
            LoadSpriteSetter();

            // The label is created in Awake so that OnEnable, which Unity runs before Start, can
            // already use it.
            var labelPrefab = Instantiate(keyLabelPrefab, transform, true);
            labelPrefab.name = "KeyLabel";

            _keyLabel = labelPrefab.GetComponent<TextMeshProUGUI>();
        }

        private void Start()
        {
            InputService.AddActiveControllerChangedDelegate(OnActiveControllerChanged);
            InputService.AddControllerConnectedDelegate(OnControllerConnected);

            SetIcon();
        }

        private void OnDestroy()
        {
            InputService.RemoveActiveControllerChangedDelegate(OnActiveControllerChanged);
            InputService.RemoveControllerConnectedDelegate(OnControllerConnected);
        }

        private void OnEnable()
        {
            SetIcon();
        }

        /// <summary>
        /// A SpriteRenderer on the object selects the SpriteRenderer setter, otherwise the UI
        /// setter is used; an existing setter component is reused before a new one is added.
        /// </summary>
        private void LoadSpriteSetter()
        {
            if (gameObject.TryGetComponent(out SpriteRenderer _))
            {
                _spriteSetter = gameObject.GetComponent<SpriteRendererSpriteSetter>();

                if (!_spriteSetter)
                {
                    _spriteSetter = gameObject.AddComponent<SpriteRendererSpriteSetter>();
                }
            }
            else
            {
                _spriteSetter = gameObject.GetComponent<UISpriteSetter>();

                if (!_spriteSetter)
                {
                    _spriteSetter = gameObject.AddComponent<UISpriteSetter>();
                }
            }
        }

        private void OnControllerConnected(ControllerStatusChangeParams changeParams)
        {
            SetIcon();
        }

        private void OnActiveControllerChanged(ControllerStatusChangeParams changeParams)
        {
            SetIcon();
        }

        private void SetIcon()
        {
            // Without a glyph collection or a valid glyph, the error is logged and only the key
            // label is hidden; the sprite keeps whatever it showed before.
            if (!controllerGlyphsCollection)
            {
                Debug.LogError(
                    $"{nameof(PlatformKeyPadSetter)} needs a icon glyph collection set");

                DeactivateKeyLabel();

                return;
            }

            var glyphResponse = InputService.GetGlyphForAction(controllerGlyphsCollection, rewiredAction);

            if (!glyphResponse.valid)
            {
                Debug.LogError($"{nameof(PlatformKeyPadSetter)}: Glyph not found for {rewiredAction}");

                DeactivateKeyLabel();

                return;
            }

            _spriteSetter.SetGlyph(glyphResponse);

            if (glyphResponse.needsKeyCodeLabel)
            {
                ActivateKeyLabelWith(glyphResponse.glyphLabel);
            }
            else
            {
                DeactivateKeyLabel();
            }
        }

        private void DeactivateKeyLabel()
        {
            _keyLabel.gameObject.SetActive(false);
        }

        private void ActivateKeyLabelWith(string text)
        {
            _keyLabel.text = text;

            var keyGlyphSprite = controllerGlyphsCollection.EmptyKeySprite;

            var keyRectTransform = _keyLabel.GetComponent<RectTransform>();
            // Sizes the label to the empty-key sprite in world units: a 64 by 64 pixel sprite at
            // 32 pixels per unit gives 2 by 2.
            keyRectTransform.sizeDelta = keyGlyphSprite.rect.size / keyGlyphSprite.pixelsPerUnit;
            keyRectTransform.localPosition = new Vector2(0f, 1.5f);

            _keyLabel.gameObject.SetActive(true);
        }
    }
}
