/*
 * Lays out a TextMeshPro label with a sprite or UI image to its left. It resizes the label to fit
 * its text and shifts both from a fixed anchor x. Awake records the anchor and subscribes to
 * localization changes. The layout runs in Start, on Perform and each time the label is localized,
 * so it follows text changes. The sprite renderer path is used when spriteRenderer is set, and the
 * UI image path otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.Components
{
    /// <summary>
    /// Can arrange a TextMeshPro label and a sprite related by a direct anchor.
    /// </summary>
    public class SpriteWithLabelGroup : MonoBehaviour
    {
        #region Public members
        [Header("TextMesh Label")] 
        public TMP_Text label;

        [Header("Sprite Renderer, if using")] 
        public SpriteRenderer spriteRenderer;
        
        [Header("Ui Image, if using")] 
        public Image uiImage;
        
        [Tooltip("Arbitrary space in pixels from the ui image to the label if using ui image")]
        public float spacing;
        #endregion
        
        #region MonoBehaviour
        private void Awake()
        {
            var borderTransform = transform.Find("Border");

            if (spriteRenderer)
            {
                // The anchor comes from a child named Border when present, and otherwise from the
                // label's starting local x. It is read only once, so repeated layouts do not drift
                // as the label moves.
                _localPositionX = borderTransform ? borderTransform.localPosition.x : label.transform.localPosition.x;
            }
            else
            {
                var rectTransform = borderTransform ? borderTransform.GetComponent<RectTransform>() : null;
                _localPositionX = borderTransform ? rectTransform.localPosition.x : label.rectTransform.localPosition.x;  
            }
            
            var localizedLabel = label.GetComponent<LocalizedLabel>();
            if (localizedLabel)
            {
                // The layout reruns after localization replaces the string, since the label's
                // width changes.
                localizedLabel.onLocalized += OnLabelLocalizationDone;
            }
        }

        private void OnDestroy()
        {
            var localizedLabel = label.GetComponent<LocalizedLabel>();
            if (localizedLabel)
            {
                localizedLabel.onLocalized -= OnLabelLocalizationDone;
            }
        }

        private void Start()
        {
            SpriteInLeftAndTextInRight();
        }
        #endregion
        
        #region Public members
        /// <summary>
        /// Performs the logic with the sprite renderer to the left and text to right
        /// </summary>
        public void Perform()
        {
            SpriteInLeftAndTextInRight();
        }
        #endregion
        
        #region Events

        private void OnLabelLocalizationDone()
        {
            SpriteInLeftAndTextInRight();
        }
        #endregion

        #region Private members
        private float _localPositionX;

        private void SpriteInLeftAndTextInRight()
        {
            // Forces TextMeshPro to rebuild now, so preferredWidth and preferredHeight match the
            // current text.
            label.ForceMeshUpdate();
            label.rectTransform.sizeDelta = new Vector2(label.preferredWidth, label.preferredHeight);

            // if using sprites
            if (spriteRenderer)
            {
                AdjustSizeForSpriteRenderer();
                return;
            }

            // if using ui image
            AdjustSizeForUiImage();
        }

        private void AdjustSizeForSpriteRenderer()
        {
            var labelTransform = label.transform;  
            var localPosition = labelTransform.localPosition;
            // The label shifts left by half its width. With the anchor at 0 and a width of 4, it
            // lands at local x -2.
            localPosition.x = _localPositionX - (label.preferredWidth * 0.5f);
            labelTransform.localPosition = localPosition;
            
            
            var spriteRendererTransform = spriteRenderer.transform;
            var position = spriteRendererTransform.position;
            // This is computed in world space from the label's world x. A sprite 1 wide next to a
            // label 4 wide goes 2.5 to the left of the label.
            position.x = labelTransform.position.x - (spriteRenderer.size.x * 0.5f) - (label.preferredWidth * 0.5f);
            spriteRendererTransform.position = position;
        }
        
        private void AdjustSizeForUiImage()
        {
            var rectTransform = label.rectTransform;  
            var localPosition = rectTransform.localPosition;
            localPosition.x = _localPositionX - (label.preferredWidth * 0.5f);
            
            rectTransform.localPosition = localPosition;
            
            
            var imageRtm = uiImage.rectTransform;
            var position = imageRtm.localPosition;
            var delta = uiImage.rectTransform.sizeDelta;
            // This works from the label's local x. With the label at -2, width 4, an image 1 wide
            // and spacing 0.5, the image lands at -2 - 0.5 - 2 - 0.5 = -5.
            position.x = (localPosition.x - (delta.x * 0.5f) - (label.preferredWidth * 0.5f)) - spacing;
            imageRtm.localPosition = position;
        }
        #endregion
    }
}
