/*
 * Timed state: entry restarts a timer and plays the configured clip, and each update adds
 * TimeService delta time until timeToWait is reached, then switches the given state machine to
 * stateToGo by name. Animation triggers from the animator are passed to an AttackTriggers built on
 * the selector while the state is Active.
 */
using System;
using Game.Combat.Player.Scripts.ComboSystem;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.States
{
    public class WaitExactTimeAndChangeState : State, IConfigurable<Selector>, IConfigurable<Components.ClipAnimator>, IConfigurable<IClipAnimator>
    {
        /// <summary>
        /// The range limits the value only in the inspector; code can still set anything.
        /// </summary>
        [Range(0.1f, 10f)]
        public float timeToWait = 1f;

        public StateMachineMB stateMachine;
        public GameObject stateToGo;
        public string animationName;

        protected Selector _selector;
        private IClipAnimator _clipAnimator;
        private float _accumulatedTime;
        private IClip _clip;
        private AttackTriggers _attackTriggers;

        private Action _animationListenerUnsubscribe;

        public void Configure(Selector selector)
        {
            _selector = selector;
            // AttackTriggers is built by whichever of this and the IClipAnimator overload runs
            // second; the Components.ClipAnimator overload sets the animator but never builds it.
            ConfigureAttackTriggers();
        }
        
        public void Configure(Components.ClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clip = _clipAnimator.GetClipByName(animationName);
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clip = _clipAnimator.GetClipByName(animationName);
            ConfigureAttackTriggers();
        }
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _accumulatedTime = 0;
            if (animationName != string.Empty)
            {
                _clipAnimator.PlayAnimation(_clip);
            }
        }

        private void ConfigureAttackTriggers()
        {
            if (_selector == null || _clipAnimator == null) return;
            
            _attackTriggers = new AttackTriggers(_selector);
            
            // The previous listener is removed first, so re-configuring replaces the subscription
            // instead of adding another.
            _animationListenerUnsubscribe?.Invoke();
            _animationListenerUnsubscribe = _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }
        
        private void OnAnimationTrigger(ref TriggerCallback callback)
        {
            if (!Active) return;
            _attackTriggers.ProcessTriggerEvent(callback.frameIndex, ref callback);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _accumulatedTime += Entities.Services.Time.TimeService.DeltaTime;
            // The threshold test repeats each update; with timeToWait 1 and frames of 0.4 s the
            // switch happens on the third frame, at 1.2 s.
            if (_accumulatedTime >= timeToWait)
            {
                stateMachine.SetCurrentState(stateToGo.name);
            }
        }
    }
}
