/*
 * Moving belt that pushes grounded characters sideways. Each physics step it collects feet
 * colliders overlapping its own collider and adds an automatic move speed of plus or minus speed
 * on x to their combat selector. The sprite animation follows the same settings: its frame rate
 * scales with speed, and the clip direction is mirrored when the object is flipped. The animation
 * plays on enable and on inspector changes, and stops on disable.
 */
using Game.Combat.Common;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;

using UnityEngine;

namespace Game.Scenario.Common.ConveyorBelt
{
    public class ConveyorBelt : MonoBehaviour
    {
        public float speed = 5f;
        
        public Direction direction = Direction.RIGHT;
        
        /// <summary>
        /// Reused overlap buffer; at most ten colliders fit per step.
        /// </summary>
        private readonly Collider2D[] _results = new Collider2D[10];

        private Collider2D _collider2D;

        /// <summary>
        /// Looks up the Sprite child on every access.
        /// </summary>
        public SpriteAnimator spriteAnimator => transform.Find("Sprite").GetComponent<SpriteAnimator>();

        private void Awake()
        {
            _collider2D = GetComponent<Collider2D>();
        }

        private void OnEnable()
        {
            PlayAnimation();
        }

        private void OnDisable()
        {
            StopAnimation();
        }

        private void OnValidate()
        {
            PlayAnimation();
        }

        private void PlayAnimation()
        {
            var animator = spriteAnimator;
            // Frame rate is speed times 1.6, truncated: speed 5 gives 8 fps, speed 3 gives 4.
            var newFps = (int) (speed * 8 / 5);

            // A negative x scale mirrors the sprite, so the clip names are swapped to keep the
            // visible motion matching direction.
            if ((int) Mathf.Sign(transform.localScale.x) == 1)
            {
                animator.Play(direction == Direction.LEFT ? "Left" : "Right", 0, newFps, true);
            }
            else
            {
                animator.Play(direction == Direction.LEFT ? "Right" : "Left", 0, newFps, true);
            }
        }

        private void StopAnimation()
        {
            transform.Find("Sprite").GetComponent<SpriteAnimator>().StopPlaying();
        }

        private void FixedUpdate()
        {
            var amountOverlapped = HitBox.GetOverlappingFootFor(_collider2D, _results);
            
            for (var i = 0; i < amountOverlapped; i++)
            {
                if (!_results[i].TryGetComponent(typeof(Feet), out var component))
                {
                    continue;
                }

                var feet = (Feet) component;
                if (!feet || feet.combatSelector == null || feet.combatSelector.IsInAir || feet.combatSelector.IsFallingInCliff)
                {
                    return;
                }
                
                // Speed is a per-frame addition on x only: RIGHT gives +speed, LEFT gives -speed.
                var movement = speed * (direction == Direction.RIGHT ? 1 : -1);
                feet.combatSelector.Modifiers.AddAutoMoveSpeed(new Vector2(movement, 0));
            }
        }

        public enum Direction
        {
            LEFT,
            RIGHT
        }
    }
}
