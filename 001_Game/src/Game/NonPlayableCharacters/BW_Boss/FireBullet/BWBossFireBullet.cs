/*
 * Fire projectile visual that relays its own sprite animation triggers to whoever spawned it and
 * switches itself off when its animation ends.
 */
using System;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.NonPlayableCharacters.BW_Boss.FireBullet
{
    public class BWBossFireBullet : MonoBehaviour
    {
        /// <summary>
        /// Assigned by the spawner after taking the bullet from its pool; receives every animation
        /// trigger, including the collider enable and disable ones named below.
        /// </summary>
        public Action<SpriteAnimator.AnimationTrigger> triggerCallback;
        
        public const string TriggerEnableCollider_1 = "Enable_Collider_1";
        public const string TriggerEnableCollider_2 = "Enable_Collider_2";
        public const string TriggerEnableCollider_3 = "Enable_Collider_3";
        public const string TriggerDisableCollider = "Disable_Collider";
        
        private SpriteAnimator _spriteAnimator;

        private void Awake()
        {
            // Expects a child named Sprite; without it, Find returns null and GetComponent throws.
            var animatorTransform = transform.Find("Sprite");
            _spriteAnimator = animatorTransform.GetComponent<SpriteAnimator>();
            _spriteAnimator.onAnimationEnded += OnAnimationEnded;
            _spriteAnimator.onAnimationTrigger += OnAnimationTrigger;
        }

        private void OnDestroy()
        {
            _spriteAnimator.onAnimationEnded -= OnAnimationEnded;
            _spriteAnimator.onAnimationTrigger -= OnAnimationTrigger;
        }

        private void OnAnimationEnded(SpriteAnimator _, SpriteAnimator.Animation animation1)
        {
            // Deactivating ends this use of the bullet.
            gameObject.SetActive(false);
            // Clearing the callback stops a reused bullet from reporting to the previous spawner.
            triggerCallback = null;
        }

        private void OnAnimationTrigger(int frame, SpriteAnimator.AnimationTrigger trigger)
        {
            triggerCallback?.Invoke(trigger);
        }
    }
}
