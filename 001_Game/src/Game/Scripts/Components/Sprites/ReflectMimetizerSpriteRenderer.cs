/*
 * Keeps a second sprite renderer in step with a parent one, as a reflection or fake shadow.
 * ApplyProperties copies the sprite, sorting order, enabled state and optionally the scale, then
 * applies tintColor. It mirrors or zeroes the local y before adding offsetPosition. It runs once
 * in Start, and every LateUpdate while dynamic is set.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Scripts.Components.Sprites
{
    /// <summary>
    /// Mimetizes a SpriteRenderer into another like a mirror, also allowing a fake shadow with
    /// an offsetPosition value.
    /// </summary>
    public class ReflectMimetizerSpriteRenderer : MonoBehaviour
    {
        [Tooltip("Determines if this behaviour will update any position change in parent sprite.")]
        public bool dynamic = true;

        public Vector3 offsetPosition = Vector2.zero;
        public Color tintColor = Color.white;

        [Tooltip("Will make the reflect have the same scale as the parent sprite.")]
        public bool copyScale = true;

        [Tooltip("Inverts the local Y position value.")]
        public bool copyLocalYPosition = true;
        
        public SpriteRenderer parentSprite;
        private SpriteRenderer _sprite;

        private void Awake()
        {
            _sprite = GetComponent<SpriteRenderer>();
        }

        private void Start()
        {
            ApplyProperties();
        }

        private void LateUpdate()
        {
            if (!dynamic)
            {
                // A non-dynamic reflect disables itself on its first LateUpdate, keeping only the
                // result from Start.
                enabled = false;
                return;
            }
            
            ApplyProperties();
        }

        public void ApplyProperties()
        {
            if (!parentSprite || !_sprite)
            {
                return;
            }

            _sprite.sprite = parentSprite.sprite;
            _sprite.sortingOrder = parentSprite.sortingOrder;
            _sprite.color = tintColor;
            _sprite.enabled = parentSprite.enabled;

            var parentTr = parentSprite.transform;
            
            var reflectTr = _sprite.transform;
            
            if (copyScale)
            {
                reflectTr.localScale = parentTr.localScale;
            }
            
            // As a child of the parent it already follows the parent, so it starts from zero.
            // Otherwise it copies the parent's local position.
            var position = reflectTr.parent == parentTr ? Vector3.zero : parentTr.localPosition;
            
            if (!copyLocalYPosition)
            {
                position.y = 0;   
            }
            else
            {
                position.y *= -1;
            }
            
            // With the parent at local (1, 2), this object not its child, y mirrored and offset
            // (0, -0.5), the reflect lands at (1, -2.5).
            reflectTr.localPosition = position + offsetPosition;
        }
    }
}
