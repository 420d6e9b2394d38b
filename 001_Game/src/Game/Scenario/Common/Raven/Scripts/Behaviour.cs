/*
 * Ambient raven that idles or eats until feet enter its trigger, then flies up and away and
 * deactivates once its sprite leaves the screen. Idle or Eating is picked at random each time a
 * non-flying clip ends. The Flying clip also serves as the flying state through IsFlying.
 */
using Game.Combat.Common;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.Scenario.Common.Raven.Scripts
{
    public class Behaviour : MonoBehaviour
    {
        private SpriteAnimator _animator;

        private Transform _transform;
        private Transform _spriteTr;
        private Transform _shadowTr;
        private BoxCollider2D _trigger;
        
        private int _xDelta;

        private const string ANIMATION_IDLE = "Idle";
        private const string ANIMATION_EATING = "Eating";
        private const string ANIMATION_FLYING = "Flying";

        private void Start()
        {
            _transform = transform;
            _spriteTr = _transform.Find("Sprite");
            _shadowTr = _transform.Find("Shadow");

            _animator = _spriteTr.GetComponent<SpriteAnimator>();
            _trigger = _transform.Find("Trigger").GetComponent<BoxCollider2D>();

            _animator.onAnimationEnded += (animator, clip) =>
            {
                if (IsFlying) return;
                _animator.Play(SelectRandomIdleAnimation());
            };

            _animator.Play(SelectRandomIdleAnimation());
        }

        private static string SelectRandomIdleAnimation()
        {
            // Even odds: a roll above 0.5 picks Idle, otherwise Eating.
            return Random.Range(0f, 1f) > .5f ? ANIMATION_IDLE : ANIMATION_EATING;
        }

        private void Update()
        {
            if (IsFlying)
            {
                // Only the sprite moves, at (1 + _xDelta) * FacingDir units per second sideways
                // and 20 up; with _xDelta 2 and a positive x scale that is (-3, 20).
                _spriteTr.position += new Vector3((1 + _xDelta) * FacingDir, 20) * Time.deltaTime;
                if (!ScreenBounds.Get().Contains(_spriteTr.position))
                {
                    gameObject.SetActive(false);
                }
                return;
            }

            var trigger = _trigger.transform;
            // A zero-direction cast works as an overlap test of the trigger box against the feet
            // layer.
            if(!Physics2D.BoxCast(trigger.position, _trigger.size, 0f, Vector2.zero, distance: 1f, layerMask: CombatLayers.FEET_MASK))
            {
                return;
            }

            // Integer Random.Range excludes the maximum, so _xDelta is 1 or 2.
            _xDelta = Random.Range(1, 3);
            _animator.Play(ANIMATION_FLYING);
            _shadowTr.gameObject.SetActive(false);
        }

        private bool IsFlying => _animator.currentAnimation.name == ANIMATION_FLYING;
        /// <summary>
        /// A positive x scale gives -1 (moves left), a negative one +1.
        /// </summary>
        private int FacingDir => -(int) Mathf.Sign(_transform.localScale.x);
    }
}
