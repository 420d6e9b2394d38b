/*
 * Runs one boss horizontal-shot cycle as a state. Entering plays the prepare clip, and the
 * animator's finish callback chains the prepare, perform and recover clips before asking the brain
 * for a new decision. The bullet is fired from the animator trigger callback, but only for a
 * trigger on the perform clip whose string value is SHOT; each update turns the boss toward the
 * brain's target. Bullets come from a child object pool that Initialize detaches from the boss and
 * that OnDestroy removes, and IsCooldownCompleted lets callers gate the attack on 5 seconds since
 * the last shot.
 */
using ElreZo.StateMachine;
using AK.Wwise;
using EZObjectPools;
using Game.Combat;
using Game.Combat.Bullets;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.NonPlayableCharacters.BW_Boss.BossStates
{
    public class HorizontalShot : State,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<INpcCombatBrain>
    {
        public AK.Wwise.Event prepareSound;
        public AK.Wwise.Event shotSound;
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private INpcCombatBrain _brain;
        private float _lastTimeShot;
        /// <summary>
        /// Child transform named BulletSpawnPosition; its world position is both the pool's spawn
        /// point and the muzzle point passed to Bullet.Shot.
        /// </summary>
        private Transform _bulletSpawnPosition;

        private const string PrepareAnimation = "Shot_Attack_Prepare";
        private const string TriggerAnimation = "Shot_Attack_Perform";
        private const string GetUpAnimation = "Shot_Attack_Recover";
        private EZObjectPool _bulletPool;
        private const int CoolDownValue = 5;

        public override void Initialize(IState parent, Transform tr)
        {
            base.Initialize(parent, tr);

            _bulletSpawnPosition = transform.Find("BulletSpawnPosition");
            _bulletPool = GetComponentInChildren<EZObjectPool>();
            var bulletPoolTr = _bulletPool.transform;
            // Unparenting keeps pooled bullets from moving with the boss; with no parent, the
            // local position and scale set next act as world values.
            bulletPoolTr.transform.SetParent(null);
            bulletPoolTr.localPosition = Vector3.zero;
            bulletPoolTr.localScale = Vector3.one;
        }

        private void OnDestroy()
        {
            // After Initialize the pool no longer sits under this object, so it is destroyed
            // explicitly along with this component.
            Object.Destroy(_bulletPool.gameObject);
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clipAnimator.AddOnFinishListener(OnAnimationEnded);
            _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        public bool IsCooldownCompleted()
        {
            // Strictly more than 5 seconds since the last Shot call; _lastTimeShot starts at 0.
            return Time.time - _lastTimeShot > CoolDownValue;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation(PrepareAnimation);
        }

        public override void PerformUpdate()
        {
            _selector.FaceTo(_brain.GetTarget().transform);
        }

        private void OnAnimationEnded(string endedAnimation)
        {
            if (!Active) return;

            if (endedAnimation == PrepareAnimation)
            {
                _clipAnimator.PlayAnimation(TriggerAnimation);
                return;
            }

            if (endedAnimation == TriggerAnimation)
            {
                _clipAnimator.PlayAnimation(GetUpAnimation);
                return;
            }

            if (endedAnimation == GetUpAnimation)
            {
                _brain.OnDecisionNeeded(string.Empty);
            }
        }

        private void OnAnimationTrigger(ref TriggerCallback trigger)
        {
            if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, TriggerAnimation,
                    trigger.animationName))
            {
                return;
            }

            // Other triggers on the perform clip are ignored; only the one whose string value is
            // SHOT fires.
            if (trigger.strValue != "SHOT")
            {
                return;
            }

            Shot();
        }

        private void Shot()
        {
            // The cooldown restarts even when the pool has no free bullet or the object has no
            // Bullet component.
            _lastTimeShot = Time.time;

            if (!_bulletPool.TryGetNextObject(_bulletSpawnPosition.position,
                    Quaternion.identity, out var bulletGo))
            {
                return;
            }

            bulletGo.TryGetComponent<Bullet>(out var bullet);

            if (!bullet)
            {
                return;
            }

            // The camera shake only happens once a usable bullet has been obtained.
            Feedback.ShakeCamera(5, 11, 0.1f, 0.5f);

            // Damage and facing are set on the bullet before Bullet.Shot receives the boss
            // position, the spawn point and the Enemy team.
            bullet.damage = 6;
            bullet.facingDir = _selector.FacingDir;
            bullet.Shot(_selector.Position, _bulletSpawnPosition.position, Team.Enemy);
            AudioService.PlaySound(shotSound, _selector.gameObject);
        }
    }
}
