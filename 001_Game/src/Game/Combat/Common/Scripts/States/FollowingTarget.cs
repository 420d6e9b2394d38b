/*
 * Nested NPC state machine for chasing a target. It passes its dependencies on to its child
 * states, starts in Walking, and asks the brain for a new decision after a random 3 to 5 seconds.
 */
using ElreZo.StateMachine;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using Entities.Services.Time;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Combat.Common.Scripts.States
{
    public class FollowingTarget : StateMachineMB,
        IConfigurable<Selector>,
        IConfigurable<INpcCombatBrain>,
        IConfigurable<IClipAnimator>
    {
        internal static class States
        {
            public const string WALKING = "Walking";
            public const string RUNNING = "Running";
        }

        private INpcCombatBrain _mind;
        private float _timeSinceStateStarted;
        private float _nextTimeTakeDecision;

        private const float MIN_TIME_TO_TAKE_DECISION = 3f;
        private const float MAX_TIME_TO_TAKE_DECISION = 5f;

        private float _timeBeingFar;

        /// <summary>
        /// ConfigureHierarchy hands each dependency to the child states. Only the brain is also
        /// kept here, for the timeout.
        /// </summary>
        public void Configure(Selector selector)
        {
            this.ConfigureHierarchy(selector);
        }

        public void Configure(INpcCombatBrain mind)
        {
            _mind = mind;
            this.ConfigureHierarchy(mind);
        }

        public void Configure(IClipAnimator clipAnimator)
        {
            this.ConfigureHierarchy(clipAnimator);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _timeSinceStateStarted = 0;
            // Example: a draw of 4.2 means the timeout topic is first raised once 4.2 seconds of
            // TimeService time have built up.
            _nextTimeTakeDecision = Random.Range(MIN_TIME_TO_TAKE_DECISION, MAX_TIME_TO_TAKE_DECISION);
            SetCurrentState(States.WALKING);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _timeSinceStateStarted += TimeService.DeltaTime;
            // The timer is not reset after it fires, so the brain is asked again on every update
            // until it moves the machine out of this state.
            if (_timeSinceStateStarted >= _nextTimeTakeDecision)
            {
                _mind.OnDecisionNeeded("DecisionTopic-Following-Target-TimedOut");
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
            UnsetCurrentState();
        }
    }
}
