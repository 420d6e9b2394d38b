/*
 * Drives a shadow sprite that follows a character. Configure links it to a Selector and attaches a
 * ReflectMimetizerSpriteRenderer whose parent is that Selector's sprite. Update shrinks the shadow
 * as the character's sprite rises, and LateUpdate passes the integer horizontal world scale to a
 * projected-shadow shader. Awake puts that shader on the renderer's own material instance, which
 * OnDestroy destroys. Update does nothing until Configure has run.
 */
using Game.Common.Materials;
using static Game.Common.Materials.MaterialProperties;
using Game.Scripts.Components.Sprites;
using UnityEngine;

namespace Game.Combat.Common
{
    public class CombatShadow : MonoBehaviour
    {
        private static readonly int LossyScaleX = Shader.PropertyToID("_LossyScaleX");
        private tk2dSprite _renderer;
        private SpriteRenderer _spriteRenderer;
        private ReflectMimetizerSpriteRenderer _spriteMimic;
        private Vector3 _initialScale;
        private Selector _selector;
        private Transform _transform;
        private bool _autoManaged;
        private Material _material;

        /// <summary>
        /// Awake reads this before Configure has set the field, so this lazy lookup is what gives
        /// Awake a renderer.
        /// </summary>
        public SpriteRenderer spriteRenderer
        {
            get
            {
                if (!_spriteRenderer)
                {
                    _spriteRenderer = GetComponent<SpriteRenderer>();
                }
                
                return _spriteRenderer;
            }
        }

        private ReflectMimetizerSpriteRenderer spriteMimic
        {
            get
            {
                if (!_spriteMimic)
                {
                    _spriteMimic = gameObject.AddComponent<ReflectMimetizerSpriteRenderer>();
                    _spriteMimic.copyLocalYPosition = false;
                }
                
                return _spriteMimic;
            }
        }

        public void Configure(Selector selector, bool autoManaged = false)
        {
            _selector = selector;
            _autoManaged = autoManaged;
            _initialScale = transform.localScale;
            _renderer = GetComponent<tk2dSprite>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _transform = transform;
            
            spriteMimic.parentSprite = selector.SpriteRenderer;
        }

        public void SetAlpha(float alpha)
        {
            // Uses the SpriteRenderer if there is one, otherwise the tk2dSprite. Color is a
            // struct, so it is copied, changed and written back for the change to take effect.
            if (_spriteRenderer)
            {
                var newColor = _spriteRenderer.color;
                newColor.a = alpha;
                _spriteRenderer.color = newColor;
            }
            else
            {
                var newColor = _renderer.color;
                newColor.a = alpha;
                _renderer.color = newColor;
            }
        }

        /// <summary>
        /// Requires Configure to have run first, since that call creates the mimic through the
        /// spriteMimic property.
        /// </summary>
        public void SetMimicStatus(bool status) => _spriteMimic.enabled = status;

        public float GetAlpha()
        {
            return _spriteRenderer ? _spriteRenderer.color.a : _renderer.color.a;
        }

        public void Enable()
        {
            gameObject.SetActive(true);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        public Vector3 deltaPosition
        {
            get { return transform.localPosition; }
        }

        private void Awake()
        {
            // Renderer.material returns this object's own material instance, so changing its
            // shader leaves the shared asset untouched. OnDestroy destroys that instance.
            _material = spriteRenderer.material;
            _material.shader = Shader.Find("ScrapRiders/Sprites/ProjectedShadow");
        }

        private void Update()
        { 
            if(_selector == null) return;
            var newTransform = _selector.spriteTr;
            if(_autoManaged) return;
            // The higher the sprite sits, the smaller the shadow. For example, a local y of 50
            // gives 0.5, which turns an initial scale of (2, 1, 1) into (1.5, 0.5, 1); z never
            // changes.
            var modifier = newTransform.localPosition.y * .01f;
                
            var newScale = _initialScale - new Vector3(modifier, modifier);
            _transform.localScale = newScale;
        }

        private void LateUpdate()
        {
            // The cast truncates toward zero, so a scale of -1.7 sends -1 and a scale of 0.6 sends
            // 0.
            _material.SetInt(LossyScaleX, (int) transform.lossyScale.x);
        }

        private void OnDestroy()
        {
            Destroy(_material);
        }
    }
}
