/*
 * Reusable floor-break visual: it plays its sprite animation, and once the animation ends it fades
 * the sprite out and deactivates itself.
 */
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.NonPlayableCharacters.VikingBoss.BreaksFloor
{
    public class FloorBreakingEffect : MonoBehaviour
    {
        private bool _animationFinished;
        private SpriteRenderer _spriteRenderer;
        private SpriteAnimator _spriteAnimator;

        private void Awake()
        {
            _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            _spriteAnimator = GetComponentInChildren<SpriteAnimator>();
            _spriteAnimator.onAnimationEnded = OnAnimationEnded;
        }

        /// <summary>
        /// Clears the finished flag and restores opaque white before activating, so a reused effect
        /// starts again from full opacity.
        /// </summary>
        public void Enable()
        {
            _animationFinished = false;
            _spriteRenderer.color = Color.white;
            gameObject.SetActive(true);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Alpha drops by deltaTime each frame, so starting from 1 the fade takes about one second
        /// before Disable is called.
        /// </summary>
        private void Update()
        {
            if (!_animationFinished)
            {
                return;
            }
            Color color = _spriteRenderer.color;
            color.a -= Time.deltaTime;
            _spriteRenderer.color = color;
            if (color.a <= 0f)
            {
                Disable();
            }
        }

        private void OnAnimationEnded(SpriteAnimator spriteAnimator, SpriteAnimator.Animation animationEnded)
        {
            _animationFinished = true;
        }
    }
}
