/*
 * Runs one boss air-shot cycle as a state. Entering plays the prepare sound and clip, then the
 * animator's finish callback chains the prepare, trigger and get-up clips while each update turns
 * the boss toward the brain's target. The bullet is launched by Shot, which the trigger clip's
 * animation event or that clip's end can reach, and a per-cycle flag limits it to one launch. The
 * brain is asked for a new decision when the get-up clip ends, and again when a bullet reports its
 * explosion back through OnExploded.
 */
using ElreZo.StateMachine;
using AK.Wwise;
using EZObjectPools;
using Game.Characters.RussianBoss.Combat.States.BulletRainStates;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using UnityEngine;

namespace Game.NonPlayableCharacters.BW_Boss.BossStates
{
    public class AirShot : State,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<INpcCombatBrain>,
        Bullet.IBulletExplosionCallback
    {
        public AK.Wwise.Event prepareSound;
        public AK.Wwise.Event shotSound;
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private INpcCombatBrain _brain;
        private EZObjectPool _bulletPool;
        /// <summary>
        /// Time.time of the latest Shot call, read by IsCooldownCompleted; it starts at 0, so the
        /// cooldown counts as completed once more than 5 seconds of game time have passed.
        /// </summary>
        private float _lastTimeShot;
        /// <summary>
        /// Cleared on every entry and set by the first Shot call, so each cycle launches at most
        /// one bullet.
        /// </summary>
        private bool _shotFired;

        private const string PrepareAnimation = "AirShot_Prepare";
        private const string TriggerAnimation = "AirShot_Trigger";
        private const string GetUpAnimation = "GetUp";
        private const int CoolDownValue = 5;

        public override void Initialize(IState parent, Transform tr)
        {
            base.Initialize(parent, tr);

            // The pool is found as the child named Bullets under this state's transform, so
            // Initialize must run before any Shot.
            _bulletPool = transform.Find("Bullets").GetComponent<EZObjectPool>();
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            
            // The listeners are added here rather than on entry, so they stay attached while the
            // state is inactive; OnAnimationEnded therefore checks Active itself.
            _clipAnimator.AddOnFinishListener(OnAnimationEnded);
            _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _shotFired = false;
            AudioService.PlaySound(prepareSound, _selector.gameObject);
            _clipAnimator.PlayAnimation(PrepareAnimation);
        }

        public bool IsCooldownCompleted()
        {
            // Strictly greater: a shot at 10.0 gives false at 15.0 and true at 15.01.
            return Time.time - _lastTimeShot > CoolDownValue;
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
                AudioService.PlaySound(shotSound, _selector.gameObject);
                _clipAnimator.PlayAnimation(TriggerAnimation);
                return;
            }

            // Shot can run both from the trigger event and here when the trigger animation ends;
            // it fires only once per cycle.
            if (endedAnimation == TriggerAnimation)
            {
                Shot();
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

            Shot();
        }

        private void Shot()
        {
            if (_shotFired) return;
            _shotFired = true;
            _lastTimeShot = Time.time;

            // The point handed to the bullet is the player's combat selector position raised by 70
            // on y, not the brain's target.
            var targetPosition = SelectorsManager.Player.CombatFSM._selector.Position + new Vector3(0, 70);
            var attackID = AttackRegistry.GenerateAttackId("BW_Boss_AirShot");

            // With no free pooled object the method returns after _shotFired and _lastTimeShot are
            // already set, so the cooldown restarts and no second attempt is made this cycle.
            if (!_bulletPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out var newBoss)) return;
            var bullet = newBoss.GetComponent<Bullet>();
            // The bullet is unparented from the pool while in flight; OnExploded puts it back
            // under the pool's transform.
            bullet.transform.SetParent(null);
            bullet.TriggerInitialization();
            // Setting this state as listener routes the explosion to OnExploded.
            bullet.listener = this;
            bullet.TriggerFrom(targetPosition, attackID);
        }

        public void OnExploded(Bullet bullet)
        {
            // An explosion reported after the state has exited returns here, before the bullet is
            // reparented and before any decision request.
            if (!Active) return;
            bullet.transform.SetParent(_bulletPool.transform);
            _brain.OnDecisionNeeded("??");
        }
    }
}
