/*
 * Plays the bike's sprite animations and runs a caller's callback at the moment of mounting or
 * dismounting. The SpriteAnimator on the "Sprite" child is fetched lazily and subscribed to when
 * fetched. A mount fires the callback on the "Rast_Mounted_In_Bike" trigger and clears it. A
 * dismount can fire it from that trigger or when the DismountBike animation ends.
 */
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.Vehicles
{
    public class RastBike : MonoBehaviour
    {
        private SpriteAnimator _animator;
        private System.Action mountBikeCallback;

        private SpriteAnimator Animator
        {
            get
            {
                // Unity's object check also treats a destroyed animator as missing, which leads to
                // a new lookup and new subscriptions.
                if (!_animator)
                {
                    _animator = transform.Find("Sprite").GetComponent<SpriteAnimator>();
                    _animator.onAnimationTrigger += OnAnimationTrigger;
                    _animator.onAnimationEnded += OnAnimationFinished;
                }

                return _animator;
            }
        }

        private void OnDestroy()
        {
            // Going through Animator fetches and subscribes first if nothing has touched it yet,
            // so _animator is set for the next line.
            Animator.onAnimationTrigger -= OnAnimationTrigger;
            _animator.onAnimationEnded -= OnAnimationFinished;
        }

        public void OnEmpty()
        {
            Animator.Play(Animations.Empty);
        }

        public void OnMount(System.Action callback)
        {
            // A new call replaces any callback still pending.
            mountBikeCallback = callback;
            Animator.Play(Animations.OnMount);
        }

        public void OnDismount(System.Action callback)
        {
            mountBikeCallback = callback;
            Animator.Play(Animations.OnDismount);
        }

        private const string TRIGGER_KEY = "Rast_Mounted_In_Bike";

        private void OnAnimationTrigger(int frame, SpriteAnimator.AnimationTrigger trigger)
        {
            // Other triggers, and triggers with no pending callback, are ignored. Clearing the
            // callback after it runs stops it from firing twice.
            if (trigger.stringValue != TRIGGER_KEY || mountBikeCallback == null)
                return;
            mountBikeCallback?.Invoke();
            mountBikeCallback = null;
        }

        private void OnAnimationFinished(SpriteAnimator spriteAnimator, SpriteAnimator.Animation endedAnimation)
        {
            if (endedAnimation.name != Animations.OnDismount)
                return;
            // The callback is not cleared here, so it stays set until the next mount or dismount
            // or a matching trigger.
            mountBikeCallback?.Invoke();
        }

        private static class Animations
        {
            public const string Empty = "Empty";
            public const string OnMount = "MountBike";
            public const string OnDismount = "DismountBike";
        }
    }
}
