/*
 * Random-delay state that, unlike the IClip-based variant, plays animationName directly by string:
 * entry picks a wait between minTime and maxTime and restarts the timer, and each update adds
 * TimeService delta time until the wait is reached, then switches the target machine to
 * stateToGo's name.
 */
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.States
{
    public class WaitRandomTimeAndChangeStateSpriteRenderer : State, IConfigurable<IClipAnimator>
    {
        public float minTime = 1f;
        public float maxTime = 5f;

        public StateMachineMB stateMachine;
        public State stateToGo;
        public string animationName;
        
        private IClipAnimator _clipAnimator;
        private float _timeToWait;
        private float _accumulatedTime;

        private IClip _clip;

        /// <summary>
        /// Only the animator is stored; no clip is looked up, so animationName can change any time
        /// before entry.
        /// </summary>
        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
        }
        
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _timeToWait = Random.Range(minTime, maxTime);
            _accumulatedTime = 0;
            _clipAnimator.PlayAnimation(animationName);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _accumulatedTime += Entities.Services.Time.TimeService.DeltaTime;
            if (_accumulatedTime >= _timeToWait)
            {
                stateMachine.SetCurrentState(stateToGo.name);
            }
        }
    }
    
}
