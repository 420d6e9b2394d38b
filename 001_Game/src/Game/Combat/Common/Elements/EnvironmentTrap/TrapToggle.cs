/*
 * A trap element whose hazards are a set of trigger colliders. Awake routes each collider's
 * trigger events here through a TriggerEmitter. Prepare shows the colliders with the deactivated
 * sprite and plays "Prepared_Horizontal" or "Prepared_Vertical". Toggle shows and enables the
 * colliders or hides them, and issues a new attack id when switching on. While on, trigger enter
 * and stay events call EnvironmentTrap.OnElementCollided. The attack id is renewed whenever a 3 s
 * timer runs out, and each successful hit adds 0.2 s to that timer.
 */
using Game.Combat.Common.Scripts.TriggerDelegation;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;

namespace Game.Combat.Common.Elements.EnvironmentTrap
{
    public class TrapToggle : TrapElement, ITriggerDelegate
    {
        public Collider2D[] colliders;
        public EnvironmentTrap.Orientation orientation;
        public Sprite activatedSprite;
        public Sprite deactivatedSprite;
        public HitDescriptor.Type hitType;

        private string _attackId;
        /// <summary>
        /// Number of seconds one attack id lasts before LateUpdate replaces it.
        /// </summary>
        private const float TIME_TO_SCHEDULE = 3f;
        private float _timeToSchedule;
        private bool  _enabled;

        /// <summary>
        /// Applied to the sprite renderer's size every time the sprite changes.
        /// </summary>
        private readonly Vector2 size = new Vector2(0.7f, 40f);

        private void Awake()
        {
            ConfigureTriggerDelegates();
        }

        private void ConfigureTriggerDelegates()
        {
            for (int i = colliders.Length - 1; i >= 0; i--)
            {
                GameObject collObj = colliders[i].gameObject;
                TriggerEmitter emitter = collObj.GetComponent<TriggerEmitter>();
                // Adds an emitter when a collider has none, so collider objects don't need one set
                // up beforehand. Assigning the delegate sends that collider's events to this trap.
                if (!emitter) emitter               = collObj.AddComponent<TriggerEmitter>();
                emitter.triggerDelegate             = this;
            }
        }

        private void OnEnable()
        {
            // Only an element that is already switched on gets a new id when re-enabled. Off
            // elements get theirs from Toggle(true).
            if (IsActive()) RegenerateAttackId();
        }

        private void LateUpdate()
        {
            if (!IsActive()) return;
            
            _timeToSchedule -= Time.deltaTime;
            // The countdown runs only while switched on, so the time left is kept across off
            // periods until the next Toggle(true) resets it.
            if (_timeToSchedule > 0f) return;
            
            // Replaces the attack id, and RegenerateAttackId restarts the countdown at 3 s.
            RegenerateAttackId();
        }

        public override void Prepare()
        {
            string orientationStr = orientation == EnvironmentTrap.Orientation.Horizontal ? "Horizontal" : "Vertical";
            string preparedAnimation = "Prepared_" + orientationStr;
          
            for (int i = colliders.Length - 1; i >= 0; i--)
            {
                Collider2D coll  = colliders[i];
                // The objects are activated to show the warning. The Collider2D components keep
                // the enabled state that Toggle last set.
                coll.gameObject.SetActive(true);
                
                SpriteRenderer spriteRenderer = coll.transform.GetComponentInChildren<SpriteRenderer>();
                spriteRenderer.sprite = deactivatedSprite;
                spriteRenderer.size   = size;
                
                SpriteAnimator spriteAnimator = spriteRenderer.GetComponent<SpriteAnimator>();
                // The animator is optional; without one, the warning is just the deactivated
                // sprite.
                if (spriteAnimator)
                {
                    spriteAnimator.Play(preparedAnimation);
                }
            }
        }

        public override void Toggle(bool status)
        {
            _enabled = status;
            // The new id is created before the colliders turn on, so the first contact already
            // uses it.
            if (status) RegenerateAttackId();
            ToggleColliderObjects(status);
        }

        private void ToggleColliderObjects(bool status)
        {
            for (int i = colliders.Length - 1; i >= 0; i--)
            {
                Collider2D coll = colliders[i];
                
                coll.gameObject.SetActive(status);
                SpriteRenderer spriteRenderer = coll.transform.GetComponentInChildren<SpriteRenderer>();
                // Switching off clears the sprite as well as deactivating the object.
                spriteRenderer.sprite = status ? activatedSprite : null;
                spriteRenderer.size = size;
                coll.enabled = status;
                
                SpriteAnimator spriteAnimator = spriteRenderer.GetComponent<SpriteAnimator>();
                if (spriteAnimator)
                {
                    // Stops every coroutine running on the animator.
                    spriteAnimator.StopAllCoroutines();
                }
            }
        }

        private bool IsActive()
        {
            return _enabled;
        }

        private void RegenerateAttackId()
        {
            _attackId = AttackRegistry.GenerateAttackId(gameObject.GetInstanceID().ToString());
            _timeToSchedule = TIME_TO_SCHEDULE;
        }

        /// <summary>
        /// Each successful hit delays the id renewal. For example, 1.0 s left plus two successful
        /// hits in one frame gives 1.4 s.
        /// </summary>
        private void IncreaseTimer()
        {
            const float hitPauseTime = 0.2f;
            _timeToSchedule += hitPauseTime;
        }

        /// <summary>
        /// Enter and stay run the same logic, so a target that stays in the trigger is checked
        /// again on every stay event.
        /// </summary>
        public void OnDelegatedTriggerEnter2D(Collider2D other, Transform emitter)
        {
            if (!IsActive()) return;
            
            HitResult result = EnvironmentTrap.OnElementCollided(other, emitter, _attackId, orientation, hitType);
            if (result.success)
                IncreaseTimer();
        }

        public void OnDelegatedTriggerStay2D(Collider2D other, Transform emitter)
        {
            if (!IsActive()) return;
            
            HitResult result = EnvironmentTrap.OnElementCollided(other, emitter, _attackId, orientation, hitType);
            if (result.success)
                IncreaseTimer();
        }

        /// <summary>
        /// Leaving the trigger needs no handling.
        /// </summary>
        public void OnDelegatedTriggerExit2D(Collider2D other, Transform emitter)
        {
        }
    }
}
