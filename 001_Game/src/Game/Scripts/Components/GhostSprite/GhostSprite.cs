/*
 * Shows one pooled afterimage of another sprite. Spawn copies the reference's sprite, position and
 * scale, activates the object and resets the timer. Update then holds the ghost untinted for the
 * keep time, fades it in the fade color over the fade time, and finally deactivates it so it can
 * be reused.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Scripts.Components.GhostSprite
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class GhostSprite : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;

        private SpriteRenderer spriteRenderer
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
        
        public const float DEFAULT_TIME_TO_KEEP = 0.2f;
        public const float DEFAULT_TIME_TO_FADE = 0.3f;

        private float _accumulatedTime;

        private float _keepTime;
        private float _fadeTime;

        private Color _fadeColor;

        public void Spawn(SpriteRenderer reference, Color fadeColor, float keepTime = DEFAULT_TIME_TO_KEEP, float fadeTime = DEFAULT_TIME_TO_FADE)
        {
            var tr = transform;
            var referenceTr = reference.transform;
            
            tr.position = referenceTr.position;
            tr.localScale = referenceTr.lossyScale;

            _fadeColor = fadeColor;

            _accumulatedTime = 0;

            _keepTime = keepTime;
            _fadeTime = fadeTime;

            spriteRenderer.sprite = reference.sprite;
            spriteRenderer.color = Color.white;

            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        private void Update()
        {
            // Keep phase: the ghost stays white, so it looks exactly like the copied sprite until
            // the keep time has passed.
            if (_accumulatedTime < _keepTime)
            {
                _accumulatedTime += Time.deltaTime;
                return;
            }

            if (_accumulatedTime < _keepTime + _fadeTime)
            {
                // This is the fraction of the fade already elapsed. With keep 0.2 and fade 0.3, at
                // 0.35 seconds delta is 0.5 and alpha is 0.5.
                var delta = (_accumulatedTime - _keepTime) / _fadeTime;

                spriteRenderer.color = new Color(_fadeColor.r, _fadeColor.g, _fadeColor.b, 1 - delta);

                _accumulatedTime += Time.deltaTime;
                return;
            }

            // Going inactive marks this ghost as free, because GhostTrail only picks inactive
            // ghosts.
            gameObject.SetActive(false);
        }
    }
}
