/*
 * Waits a random time before switching the target machine to stateToGo: each entry draws a
 * duration, restarts the timer and plays the clip resolved at Configure, and each update adds
 * TimeService delta time until the duration is reached.
 */
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.States
{
    public class WaitRandomTimeAndChangeState : State, IConfigurable<Selector>, IConfigurable<Components.ClipAnimator>, IConfigurable<IClipAnimator>
    {
        public float minTime = 1f;
        public float maxTime = 5f;

        public StateMachineMB stateMachine;
        public State stateToGo;
        public string animationName;

        protected Selector _selector;
        private IClipAnimator _clipAnimator;
        private float _timeToWait;
        private float _accumulatedTime;

        private IClip _clip;
        
        public void Configure(Selector selector)
        {
            _selector = selector;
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
        }
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // UnityEngine.Random's float Range includes both ends, so the defaults give a wait
            // between 1 and 5 seconds, redrawn on every entry.
            _timeToWait = Random.Range(minTime, maxTime);
            _accumulatedTime = 0;
            _clipAnimator.PlayAnimation(_clip);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _accumulatedTime += Entities.Services.Time.TimeService.DeltaTime;
            // Counts from zero each entry, so a re-entered state waits its full new duration.
            if (_accumulatedTime >= _timeToWait)
            {
                stateMachine.SetCurrentState(stateToGo.name);
            }
        }
    }
    
}
