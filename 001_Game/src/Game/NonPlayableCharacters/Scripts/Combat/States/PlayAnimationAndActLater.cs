/*
 * Plays one configured clip and, when that clip finishes, passes the configured decisionTopic to
 * the brain's OnDecisionNeeded.
 */
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.NonPlayableCharacters.Scripts.Combat.States
{
    public class PlayAnimationAndActLater : State, IConfigurable<IClipAnimator>, IConfigurable<INpcCombatBrain>
    {
        public string decisionTopic = string.Empty;
        public string animationName = string.Empty;

        private IClipAnimator _clipAnimator;
        private INpcCombatBrain _brain;

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // The listener is added once at configuration, so Configure must come before entry,
            // and it receives finishes of every clip on this animator.
            dependency.AddOnFinishListener(OnAnimationFinished);
        }

        public void Configure(INpcCombatBrain dependency) { _brain = dependency; }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Played from its start even when the brain enters this state again right after it.
            _clipAnimator.PlayAnimation(animationName, 0, -1, true);
        }

        private void OnAnimationFinished(string finishedAnimation)
        {
            // Only a finish of animationName that the helper accepts for this state leads to a
            // decision.
            if (!this.ShouldAnimationCallbackBeProcessed(animationName, finishedAnimation)) return;
            _brain.OnDecisionNeeded(decisionTopic);
        }
    }
}
