/*
 * Fades an object's sprites when a character stands behind it. Four times a second it overlaps
 * this object's collider against hurtbox colliders. If any hit that has a HitReceiver sits at or
 * above a y limit, the sprites fade to 30% alpha; otherwise they return to full. Awake fills any
 * unset references from this object and its parents. The faded state is cached, so sprites are
 * only touched when that state flips.
 */
using DG.Tweening;
using Game.Combat;
using Game.Combat.Common;
using UnityEngine;

namespace Assets.Game.Scripts.Components
{
    [RequireComponent(typeof(Collider2D))]
    public class FadeWhenOverlappingCharacters : MonoBehaviour
    {
        public tk2dSprite[] sprites;
        public SpriteRenderer[] spriteRenderers;
        public Transform yLimitTr;
        public Collider2D collider2D;
        public Collider2D colliderToSkip;

        /// <summary>
        /// Fixed buffer for overlap results; at most 10 colliders are reported per check and the
        /// rest are not seen.
        /// </summary>
        private readonly Collider2D[] _hits = new Collider2D[10];
        /// <summary>
        /// Starts above the 0.25 s interval so the very first FixedUpdate runs a check instead of
        /// waiting.
        /// </summary>
        private float _timeSinceLastChecked = 99;
        
        private bool _fading;
        private Tweener _fadeAnim;

        private void Awake()
        {
            if(collider2D == null)
            {
                collider2D = GetComponent<Collider2D>();
            }

            if(sprites == null || sprites.Length == 0)
            {
                // GetComponentsInParent includes this object's own components as well as those of
                // its ancestors.
                sprites = GetComponentsInParent<tk2dSprite>();
            }

            if (spriteRenderers == null || spriteRenderers.Length == 0)
            {
                spriteRenderers = GetComponentsInParent<SpriteRenderer>();
            }

            if (!yLimitTr)
            {
                yLimitTr = transform;
            }
        }

        private void FixedUpdate()
        {
            _timeSinceLastChecked += Entities.Services.Time.TimeService.DeltaTime;

            if (_timeSinceLastChecked < 0.25f)
            {
                return;
            }

            // Set to zero rather than reduced by 0.25, so leftover time is dropped and checks run
            // at most once per 0.25 s of game time.
            _timeSinceLastChecked = 0;

            int hitNumber = CheckCollidingElements();
            if (hitNumber > 0)
            {
                for (int i = hitNumber - 1; i >= 0; i--)
                {
                    if (_hits[i] == colliderToSkip)
                    {
                        continue;
                    }

                    var hitReceiver = _hits[i].GetComponent<HitReceiver>();
                    if (!hitReceiver) continue;
                    if (!hitReceiver.Transform) continue;
                    // Characters below the limit are ignored, and one at or above it is enough to
                    // fade. For example, with a limit at y 2.0, a receiver at 2.3 fades the
                    // sprites and one at 1.7 does not.
                    if (hitReceiver.Transform.position.y < yLimitTr.position.y) continue;

                    SetAlpha(0.3f);
                    return;
                }

                // Hits were found but none qualified, so full alpha is restored.
                SetAlpha(1f);
                return;
            }

            SetAlpha(1f);
        }

        private int CheckCollidingElements()
        {
            var contactFilter = new ContactFilter2D
            {
                useLayerMask = true,
                layerMask = CombatLayers.HURTBOX_MASK,
                useTriggers = true,
                useDepth = false,
                useNormalAngle = false,
                useOutsideDepth = false,
                useOutsideNormalAngle = false
            }; 

            return Physics2D.OverlapCollider(collider2D, contactFilter, _hits);
        }

        private void SetAlpha(float alpha)
        {
            var fading = GetFadingStatusFor(alpha);

            // If the state matches the last call, nothing happens, so a fade tween that is already
            // running is not restarted on every check.
            if (fading == _fading)
            {
                return;
            }

            foreach (var spr in sprites)
            {
                // Toolkit sprites change alpha at once, while the SpriteRenderers below tween over
                // 0.15 s.
                var col = spr.color;
                col.a = alpha;
                spr.color = col;
            }

            foreach (var spr in spriteRenderers)
            {
                // Each renderer kills only its own running tween before starting a new fade.
                spr.DOKill();
                _fadeAnim = spr.DOFade(alpha, 0.15f);
            }

            _fading = fading;
        }

        private static bool GetFadingStatusFor(float alpha)
        {
            //close enough. With floating points errors direct comparison is unreliable
            return alpha < 1;
        }
    }
}
