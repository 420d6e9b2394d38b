/*
 * Boss fire-shot attack state. On entry it turns the boss toward the brain's target and runs a
 * three-step inline machine, Prepare, Perform and Recover, advanced by the boss animator's
 * animation-ended events. During Perform, a TriggerFire animation trigger takes a bullet from a
 * detached object pool at the spawn point. That bullet's own triggers then choose which of three
 * hit boxes on this object is live. While one is live, each Perform update hits the hurt boxes it
 * overlaps. Both Configure calls must run before entry, since entry and the handlers use the brain
 * and selector.
 */
using EZObjectPools;
using Game.Combat;
using Game.Combat.Common;
using Game.NonPlayableCharacters.BW_Boss.FireBullet;
using Game.Scripts.Components.SpriteAnimations;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.BW_Boss.Scripts.Components
{
    public class FireBulletSpawner : State, IConfigurable<BW_Boss_Brain>, IConfigurable<Selector>
    {
        /// <summary>
        /// Seconds after the last Prepare entry before IsCooldownCompleted turns true. The
        /// comparison is strict, so after a shot at 10.0 the next is allowed only after 13.0.
        /// </summary>
        private const int CooldownValue = 3;
        public bool IsCooldownCompleted => Time.time - _lastTimeShot > CooldownValue;

        public AK.Wwise.Event prepareSound;
        public AK.Wwise.Event triggerSound;
        public AK.Wwise.Event hitSound;

        public int damage = 6;
        
        private Transform _fireSpawnPoint;
        private EZObjectPool _firePool;
        private BW_Boss_Brain _brain;
        private Selector _selector;
        private InlineFsm _fsm;
        private float _lastTimeShot;

        public void Configure(BW_Boss_Brain dependency)
        {
            _brain = dependency;
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            // Subscribes to the boss animator itself, so events arrive even while this state is
            // inactive.
            _selector.SpriteAnimator.onAnimationTrigger += OnAnimationTrigger;
            _selector.SpriteAnimator.onAnimationEnded += OnAnimationEnded;
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            _fsm = new InlineFsm();
            _fsm.AddState(new Prepare(this));
            _fsm.AddState(new Perform(this));
            _fsm.AddState(new Recover(this));
            _fireSpawnPoint = transform.Find("FireSpawnPoint");
            // Requires children named FireSpawnPoint and BW_Boss_FirePool.
            _firePool = transform.Find("BW_Boss_FirePool").GetComponent<EZObjectPool>();
            var poolTransform = _firePool.transform;
            // Unparented so the pool no longer moves with the boss; because it is no longer
            // destroyed along with this object, OnDestroy destroys it.
            poolTransform.SetParent(null);
            // With no parent, local position and scale are world values, placing the pool at the
            // origin with unit scale.
            poolTransform.localPosition = Vector3.zero;
            poolTransform.localScale = Vector3.one;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Faces the target once at entry; the bullet and hit direction come from FacingDir
            // after that.
            _selector.FaceTo(_brain.GetTarget().transform);
            _fsm.SetCurrentState(Prepare.NAME, true);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _fsm.Update();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Leaves the sub-machine without a current state when the boss leaves this attack.
            _fsm.UnsetState();
        }

        void OnDestroy()
        {
            Destroy(_firePool.gameObject);
            _selector.SpriteAnimator.onAnimationTrigger -= OnAnimationTrigger;
            _selector.SpriteAnimator.onAnimationEnded -= OnAnimationEnded;
        }

        /// <summary>
        /// Only the current sub-state sees the trigger: Prepare and Recover ignore it, and Perform
        /// spawns a bullet on TriggerFire.
        /// </summary>
        private void OnAnimationTrigger(int frame, SpriteAnimator.AnimationTrigger trigger)
        {
            (_fsm.CurrentState as FireBulletSubClass)?.OnAnimationTrigger(ref trigger);
        }

        private void OnAnimationEnded(SpriteAnimator animator, SpriteAnimator.Animation endedAnimation)
        {
            // The animator is shared with the boss's other states, so endings are ignored unless
            // this state is active.
            if(!Active) return;
            
            // Each known ending advances one step. Any other ending while active, such as
            // FireShot_Recover, hands control back to the brain.
            switch (endedAnimation.name)
            {
                case Prepare.PrepareFireAnimation:
                    _fsm.SetCurrentState(Perform.NAME, false);
                    break;
                case Perform.TriggerFireAnimation:
                    _fsm.SetCurrentState(Recover.NAME, false);
                    break;
                default:
                    _brain.OnDecisionNeeded("FireBullet_Finished");
                    break;
            }
        }

        /// <summary>
        /// Lets OnAnimationTrigger dispatch to whichever sub-state is current.
        /// </summary>
        private abstract class FireBulletSubClass : InlineFsm.State
        {
            public abstract void OnAnimationTrigger(ref SpriteAnimator.AnimationTrigger trigger);
        }

        private class Prepare : FireBulletSubClass
        {
            public const string NAME = "Prepare";
            public const string PrepareFireAnimation = "FireShot_Prepare";

            public Prepare(FireBulletSpawner fireBulletSpawner)
            {
                Name = NAME;
                OnEnter = _ =>
                {
                    Services.Audio.AudioService.PlaySound(fireBulletSpawner.prepareSound);
                    // Cooldown is measured from the start of Prepare, not from when the bullet
                    // appears.
                    fireBulletSpawner._lastTimeShot = Time.time;
                    fireBulletSpawner._selector.SpriteAnimator.Play(PrepareFireAnimation);
                };
            }

            public override void OnAnimationTrigger(ref SpriteAnimator.AnimationTrigger trigger)
            {
            }
        }

        private class Perform : FireBulletSubClass
        {
            public const string NAME = "Perform";
            public const string TriggerFireAnimation = "FireShot_Perform";
            private const string TriggerFireAnimationKey = "TriggerFire";

            private float _timeToNextFire;
            private const float TimeBetweenFires = 0.3f;
            /// <summary>
            /// _triggered turns on per-update hit checks once a bullet has spawned; _done stops the
            /// fire-timer countdown.
            /// </summary>
            private bool _triggered;
            private bool _done;

            private readonly FireBulletSpawner _fireBulletSpawner;
            private readonly BoxCollider2D _firstHitBox;
            private readonly BoxCollider2D _secondHitBox;
            private readonly BoxCollider2D _thirdHitBox;
            private BoxCollider2D _selectedHitBox;
            private HitDescriptor _hitDescriptor;

            /// <summary>
            /// Reused buffer for overlap results, so at most ten hurt boxes are considered per
            /// check.
            /// </summary>
            private readonly RaycastHit2D[] _hits = new RaycastHit2D[10];

            public Perform(FireBulletSpawner fireBulletSpawner)
            {
                Name = NAME;
                _fireBulletSpawner = fireBulletSpawner;
                // Hit boxes live on the spawner, not on the bullet; the bullet's triggers only
                // pick which one is live.
                _firstHitBox = _fireBulletSpawner.transform.Find("First_HitBox").GetComponent<BoxCollider2D>();
                _secondHitBox = _fireBulletSpawner.transform.Find("Second_HitBox").GetComponent<BoxCollider2D>();
                _thirdHitBox = _fireBulletSpawner.transform.Find("Third_HitBox").GetComponent<BoxCollider2D>();
                _selectedHitBox = null;
                OnEnter = _ =>
                {
                    Services.Audio.AudioService.PlaySound(fireBulletSpawner.triggerSound);
                    
                    // One descriptor per Perform entry with a new attack id; CheckHit reuses it
                    // for every hit of this shot and updates only its direction.
                    _hitDescriptor = new HitDescriptor(
                        AttackRegistry.GenerateAttackId(nameof(BWBossFireBullet)),
                        _fireBulletSpawner.damage, 
                        _fireBulletSpawner._selector.FacingDir,
                        true,
                        false,
                        _fireBulletSpawner._selector.Transform,
                        new Vector2(0.5f, 0.4f),
                        HitDescriptor.Type.FIRE,
                        _fireBulletSpawner._selector,
                        false)
                    { hitPauseTime = 0.2f };
                    // Reset on each entry so hit checks start only after this shot's bullet
                    // spawns.
                    _done = false;
                    _triggered = false;
                    fireBulletSpawner._selector.SpriteAnimator.Play(TriggerFireAnimation);
                };

                OnUpdate = _ =>
                {
                    // Hit checks keep running every update once the bullet is out, even after
                    // _done.
                    if (_triggered) CheckHit();
                    if (_done) return;
                    _timeToNextFire -= Time.deltaTime;
                    if (_timeToNextFire > 0) return;
                    _timeToNextFire = TimeBetweenFires;
                };
            }

            public override void OnAnimationTrigger(ref SpriteAnimator.AnimationTrigger trigger)
            {
                if (trigger.stringValue == TriggerFireAnimationKey) SpawnFire();
            }

            private void SpawnFire()
            {
                var success = _fireBulletSpawner._firePool.TryGetNextObject(
                    _fireBulletSpawner._fireSpawnPoint.position, Quaternion.identity, out var bullet);
                // With the pool exhausted no bullet appears, _triggered stays false, and this shot
                // deals no damage.
                if(!success) return;
                
                // Replaces any callback on the pooled object, routing this bullet's collider
                // triggers into this Perform.
                bullet.GetComponent<BWBossFireBullet>().triggerCallback = OnFireBulletAnimationCallback;
                Facing.ToDirection(bullet.transform, _fireBulletSpawner._selector.FacingDir);
                _done = true;
                _triggered = true;
                _timeToNextFire = 0;
            }

            private void OnFireBulletAnimationCallback(SpriteAnimator.AnimationTrigger trigger)
            {
                // Each enable trigger selects its matching hit box, and Disable clears the
                // selection so CheckHit returns early.
                switch (trigger.stringValue)
                {
                    case BWBossFireBullet.TriggerEnableCollider_1:
                        _selectedHitBox = _firstHitBox;
                        break;
                    case BWBossFireBullet.TriggerEnableCollider_2:
                        _selectedHitBox = _secondHitBox;
                        break;
                    case BWBossFireBullet.TriggerEnableCollider_3:
                        _selectedHitBox = _thirdHitBox;
                        break;
                    case BWBossFireBullet.TriggerDisableCollider:
                        _selectedHitBox = null;
                        break;
                }
            }

            private void CheckHit()
            {
                // No live hit box, either between collider frames or after the bullet has
                // finished.
                if(!_selectedHitBox) return;
                var total = HitBox.OverlappingHurtBoxesFor(
                    _selectedHitBox, _fireBulletSpawner._selector, _hits, CollisionOptions.Default);
                if (total == 0) return;
                
                var someoneWasHit = false;
                // Refreshed on each check in case the boss has turned since entry.
                _hitDescriptor.direction = _fireBulletSpawner._selector.FacingDir;

                // Every overlapping receiver is hit, even after one succeeds; the hit sound plays
                // at most once per check.
                for (var i = total - 1; i >= 0; i--)
                {
                    var receiver = _hits[i].collider.GetComponent<HitReceiver>();
                    // Colliders without a HitReceiver are skipped.
                    if (receiver && receiver.Hit(_hitDescriptor).success) someoneWasHit = true;
                }

                if (someoneWasHit)
                {
                    Services.Audio.AudioService.PlaySound(_fireBulletSpawner.hitSound);
                }
            }
        }

        private class Recover : FireBulletSubClass
        {
            public const string NAME = "Recover";
            private const string RecoverFireAnimation = "FireShot_Recover";

            public Recover(FireBulletSpawner fireBulletSpawner)
            {
                Name = NAME;
                OnEnter = _ =>
                {
                    fireBulletSpawner._selector.SpriteAnimator.Play(RecoverFireAnimation);
                };
            }

            public override void OnAnimationTrigger(ref SpriteAnimator.AnimationTrigger trigger)
            {
            }
        }
    }
}
