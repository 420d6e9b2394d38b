/*
 * Runs the explosion phase of a boss rain bullet. On entry it turns on depth sorting, moves the
 * explosion object to the bullet sprite, plays the explosion clip and sound, shakes the camera,
 * and damages overlapping hurt boxes once. When the Explosion clip ends, the animator callback
 * tells the bullet it has exploded, and leaving the state hides the explosion object. Configure
 * acts only on its first call, so the animation-ended handler is never subscribed twice.
 */
using Entities.Services;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Common;
using Game.Player;
using Game.Scripts.Components.SpriteAnimations;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States.BulletRainStates
{
    public class Exploding : State, IConfigurable<States.BulletRainStates.Bullet.Components>
    {
        public AK.Wwise.Event explosionSound;
        
        /// <summary>
        /// Five slots cap how many hurt boxes one explosion can reach; the non-allocating cast
        /// drops any overlaps beyond that.
        /// </summary>
        private readonly RaycastHit2D[] _hits = new RaycastHit2D[5];
        
        private States.BulletRainStates.Bullet.Components _components;
        private SpriteAnimator.Animation _clip;
        private ZIndexSingle _zIndex;
        private bool _alreadyConfigured;

        public void Configure(States.BulletRainStates.Bullet.Components dependency)
        {
            if (_alreadyConfigured)
                return;
            _components = dependency;
            var animator = _components.animator;
            _clip = animator.collection.GetAnimationByName("Explosion");
            _zIndex = _components.sprite.GetComponent<ZIndexSingle>();
            animator.onAnimationEnded += OnExplosionDone;
            _alreadyConfigured = true;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            EnableZIndex();
            _components.explosion.transform.position = _components.sprite.transform.position;
            _components.explosion.gameObject.SetActive(true);
            _components.animator.Play(_clip);
            Services.Audio.AudioService.PlaySound(explosionSound);
            Feedback.ShakeCamera(3, 10, .1f, .5f);
            CheckPlayerHit();
        }

        private void CheckPlayerHit()
        {
            var hitBox = _components.hitBox;
            // The cast uses a zero direction, so it tests the box where the hit box stands.
            int totalHits = Physics2D.BoxCastNonAlloc(hitBox.transform.position, hitBox.size, 0, Vector2.zero,
                _hits, 100f, CombatLayers.HURTBOX_MASK);
            if (totalHits == 0)
                return;
            
            for (int i = 0; i < totalHits; i++)
            {
                var hit = _hits[i];
                // A hit that fails one of these checks is skipped and the rest of the loop goes on.
                if (!hit || !hit.collider.GetComponent<HitReceiver>())
                    continue;
                // Targets are filtered by comparing the shadow's y with the target's y through
                // MathUtil.AreYAligned, with 3 as its last argument.
                if (!MathUtil.AreYAligned(_components.shadow.transform.position.y, hit.transform.position.y, 3f))
                    continue;
                var hitReceiver = hit.collider.GetComponent<HitReceiver>();
                // Player-team receivers take 5 damage; receivers on any other team take 3.
                int defaultTakenDamage = hitReceiver.team == Team.Player ? 5 : 3;
                // Knockback direction is the sign of target x minus this object's x: 1 to the
                // right, -1 to the left. Mathf.Sign(0) is 1, so a target at exactly the same x is
                // pushed right.
                int dir = (int)Mathf.Sign(hit.transform.position.x - _objectTr.position.x);
                hitReceiver.Hit(new HitDescriptor(_components.bullet.attackId, defaultTakenDamage, dir, true, true, transform, new Vector2(.5f, .5f)));
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _components.explosion.gameObject.SetActive(false);
        }

        private void OnExplosionDone(SpriteAnimator animator, SpriteAnimator.Animation clip)
        {
            // Endings of other clips on the same animator are ignored here.
            if (!this.ShouldAnimationCallbackBeProcessed(_clip.name, clip.name))
                return;
            _components.bullet.OnExploded();
        }

        private void EnableZIndex()
        {
            _zIndex.enabled = true;
        }
    }
}
