/*
 * Keeps a toolkit sprite matching another sprite so it can act as that sprite's reflection. It
 * copies the sprite, sorting order, enabled state and scale, applies a fixed tint, and places
 * itself at an offset. With dynamic set it repeats the copy every LateUpdate, after other updates
 * have moved or animated the source; otherwise it copies once in Start.
 */
using UnityEngine;

namespace Assets.Game.Scripts.Components
{
    public class ReflectMimetizer : MonoBehaviour
    {
        public tk2dSprite parentSprite;
        public bool dynamic = true;
        public Vector3 offsetPosition = Vector3.zero;
        public Color tintColor = Color.white;

        private tk2dSprite _sprite;

        private void Awake()
        {
            // Requires a tk2dSprite on the same object, which must be added before this component
            // when both are added at runtime.
            _sprite = GetComponent<tk2dSprite>();
        }

        private void Start()
        {
            SetProperties();
        }

        private void LateUpdate()
        {
            if (!dynamic)
            {
                return;
            }

            SetProperties();
        }

        private void SetProperties()
        {
            _sprite.SetSprite(parentSprite.Collection, parentSprite.spriteId);
            _sprite.SortingOrder = parentSprite.SortingOrder;
            // The tint replaces the colour outright, so the source's colour and alpha are not
            // copied.
            _sprite.color = tintColor;
            _sprite.enabled = parentSprite.enabled;
            var parentTransform = parentSprite.transform;

            // As a child of the source, the reflection sits at the source's origin; otherwise it
            // is treated as a sibling and copies the source's local position. Example: a sibling
            // source at (2, 1, 0) with offset (0, -0.5, 0) gives (2, 0.5, 0).
            Vector3 couldBeLocalPosition =
                _sprite.transform.parent == parentTransform ? Vector3.zero : parentTransform.localPosition;

            var localScale =
                parentTransform.localScale;
            _sprite.transform.localScale =
                localScale;
            _sprite.transform.localPosition =
                couldBeLocalPosition + offsetPosition;
        }
    }
}
