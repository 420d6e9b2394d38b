/*
 * Target that only a bullet can knock down. Any other hit type makes it shake and play a punch
 * sound. The first bullet marks it hit and plays its Hit animation, and when that animation ends
 * the object deactivates itself. Each attack id counts once through an AttackRegistry, and
 * OnEnable resets IsHit and returns to Idle so the same object can be shown again; grabbing is
 * always refused.
 */
using DG.Tweening;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Grabbing;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;
namespace Game.Scenario.Common.BullsEye
{
    public class BullsEye : MonoBehaviour, IReceivedHitHandler
    {
        public bool IsHit { get; private set; }

        private SpriteAnimator _spriteAnimator;
        private HitReceiver _hitReceiver;
        private Selector _selector;
        private AttackRegistry _attackRegistry;
        private Tweener _shakeTween;
        private Transform _spriteTr;

        private void Awake()
        {
            var tr = transform;
            _spriteTr = tr.Find("Sprite");

            _spriteAnimator = _spriteTr.GetComponent<SpriteAnimator>();
            _spriteAnimator.onAnimationEnded += OnAnimationEnded;

            var shadow = tr.Find("Sprite_Shadow");

            _selector = new Selector(tr, _spriteTr, shadow);
            _attackRegistry = new AttackRegistry();

            _hitReceiver = _spriteTr.Find("HurtBox").GetComponent<HitReceiver>();
            // Registers this object as the hit handler for the receiver on the sprite's HurtBox.
            _hitReceiver.Configure(this, _selector);
        }

        private void OnDestroy()
        {
            _spriteAnimator.onAnimationEnded -= OnAnimationEnded;
        }

        private void OnEnable()
        {
            IsHit = false;
            _spriteAnimator.Play("Idle");
        }

        private void OnAnimationEnded(SpriteAnimator animator, SpriteAnimator.Animation endedAnimation)
        {
            if (endedAnimation.name == "Hit")
            {
                gameObject.SetActive(false);
            }
        }

        public HitResult OnHit(HitDescriptor hit)
        {
            // Repeated ids from one attack, and any hit after the target is already down, return
            // False without effect.
            if (_attackRegistry.AttackIsInRegistry(hit.id) || IsHit)
            {
                return HitResult.False;
            }

            _attackRegistry.RegisterAttack(hit.id);
            if (hit.type != HitDescriptor.Type.BULLET)
            {
                // Killing the running shake and zeroing the sprite offset first keeps back-to-back
                // shakes from leaving the sprite displaced.
                _shakeTween?.Kill();
                _spriteTr.localPosition = Vector3.zero;
                _shakeTween = Feedback.Shake(_spriteTr, 0.3f, 0.5f);
                
                Services.Audio.AudioService.PlaySound("SFX_Punch_Car");
                return HitResult.False;
            }

            // Set before the Hit animation starts, so hits arriving while it plays are rejected by
            // the check above.
            IsHit = true;
            _spriteAnimator.Play("Hit");
            return HitResult.Hit;
        }

        public bool OnGrab(IGrabber grabber)
        {
            return false;
        }

        public void OnGrabThrow(HitDescriptor thrown)
        {
        }

        public void OnRelease()
        {
        }
    }
}
