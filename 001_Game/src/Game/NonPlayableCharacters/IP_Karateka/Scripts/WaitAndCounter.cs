/*
 * Idle state that plays a wait animation for a random time and then asks the brain for a decision;
 * if the target leaves the detector's range, it asks at once. While it is active, the karateka
 * brain's Update keeps the karateka facing the target.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Karateka.Scripts
{
    public class WaitAndCounter : State,
        IConfigurable<Game.NonPlayableCharacters.Scripts.Combat.INpcCombatBrain>,
        IConfigurable<IClipAnimator>,
        IConfigurable<Selector>,
        IConfigurable<TargetDetector>
    {
        /// <summary>
        /// Range for the random wait, with x as the minimum and y as the maximum; it is sampled on
        /// every enter.
        /// </summary>
        public Vector2 waitInterval = new Vector2(1f, 2f);
        public string waitAnimation = "Idle";

        private float _waitTime;

        private Selector _selector;
        private NonPlayableCharacters.Scripts.Combat.INpcCombatBrain _brain;
        private IClipAnimator _clipAnimator;
        private TargetDetector _targetDetector;

        public void Configure(Game.NonPlayableCharacters.Scripts.Combat.INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(TargetDetector dependency)
        {
            _targetDetector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation(waitAnimation);
            // Unity's float Random.Range includes both ends; for example, (1, 2) gives a wait
            // between 1 and 2.
            _waitTime = Random.Range(waitInterval.x, waitInterval.y);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            if (!_targetDetector.isNearby)
            {
                // Leaving range ends the wait with an empty subject, which leads to the far
                // weighting.
                _brain.OnDecisionNeeded(string.Empty);
                return;
            }
            
            if (TimeSinceStarted < _waitTime)
            {
                return;
            }

            // This subject matches no shortcut, so the close or far weighting decides.
            _brain.OnDecisionNeeded("WAIT ENDED!");
        }
    }
}
