/*
 * Keeps the NPC down on the ground for a random time while playing the configured clip, then calls
 * the brain's OnTimeInGroundFinished.
 */
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Combat.Selectors;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Scripts.Combat.States
{
    public class InGround : State, IConfigurable<IClipAnimator>, IConfigurable<INpcCombatBrain>
    {
        public string animationName = "InTheGround";
        public float timeToWaitMin = 1f;
        public float timeToWaitMax = 3f;

        private IClipAnimator _clipAnimator;
        private INpcCombatBrain _brain;

        private float _timeToWait;

        public void Configure(IClipAnimator dependency) { _clipAnimator = dependency; }

        public void Configure(INpcCombatBrain dependency) { _brain = dependency; }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            // Drawn once per entry between the min and max, so with the defaults of 1 and 3 it
            // might be 2.4 seconds.
            _timeToWait = UnityEngine.Random.Range(timeToWaitMin, timeToWaitMax);

            _clipAnimator.PlayAnimation(animationName);
        }      
        public override void PerformUpdate()
        {
            base.PerformUpdate();

            // Once the wait has passed, the brain is notified on every update until the state
            // machine leaves this state.
            if (TimeSinceStarted < _timeToWait) return;

            _brain.OnTimeInGroundFinished();
        }
    }
}
