/*
 * Plays the fury-increase clip, tints the boss red and shakes the camera. It also keeps the fury
 * icons under the sprite's "FuryLevels" child in step with the brain's fury level. A clip trigger
 * refreshes the icons partway through the animation, and the clip's end asks the brain for a
 * decision under DECISION_TOPIC_FURY_INCREASED. Leaving the state posts INCREASED_FURY_EVENT_NAME
 * on the event queue.
 */
using DG.Tweening;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.States {
    public class IncreaseFury : State, IConfigurable<IClipAnimator>, IConfigurable<Brain>,
        IConfigurable<Selector> {
        public const string INCREASED_FURY_EVENT_NAME = "Viking_Boss_Increased_Fury_Level";
        public const string DECISION_TOPIC_FURY_INCREASED = "FuryIncreased";
        private IClipAnimator _clipAnimator;
        private Brain _brain;
        private Selector _selector;
        private System.Action _unsubscribeFromAnimation;
        private System.Action _unsubscribeFromAnimationTrigger;
        private Transform _furyContainer;
        private const string CLIP_NAME = "IncreaseFuryLevel";

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
            // Earlier subscriptions are released first, so repeated configuration never stacks
            // listeners.
            _unsubscribeFromAnimation?.Invoke();
            _unsubscribeFromAnimationTrigger?.Invoke();

            _unsubscribeFromAnimation = dependency.AddOnFinishListener(OnAnimationFinished);
            _unsubscribeFromAnimationTrigger = dependency.AddTriggerListener(OnAnimationTrigger);
        }

        public void Configure(Brain dependency) {
            _brain = dependency;
            // Both this overload and the Selector one refresh the icons. The refresh does nothing
            // until both the container and the brain are set, so the order of configuration does
            // not matter.
            UpdateFuryVisualFeedback();
        }

        public void Configure(Selector dependency) {
            _selector = dependency;
            var spriteTr = _selector.spriteTr;
            _furyContainer = spriteTr.Find("FuryLevels");
            UpdateFuryVisualFeedback();
        }

        public void ResetVisualFeedback() {
            UpdateFuryVisualFeedback();
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation(CLIP_NAME, 0, -1, true);
            _brain.CheckIfNeedToPlaySound("Increase_Fury");
            // Fury level 1 gives a lighter red and any other level a deeper one; DOTween fades the
            // sprite to it over one second.
            var color = _brain.CurrentFuryLevel == 1 ? new Color(1.0f, 0.4f, 0.4f) : new Color(1f, 0.2f, 0.2f);

            _selector.SpriteRenderer.DOColor(color, 1.0f);
            Feedback.ShakeCamera(30.0f, 10.0f, 3.0f, 6.0f);
        }

        public override void PerformExit() {
            base.PerformExit();
            EventQueue.instance.NotifyEvent(INCREASED_FURY_EVENT_NAME);
        }

        private void OnAnimationFinished(string animationName) {
            // Finish events from every clip arrive here; only those that come while active and
            // belong to CLIP_NAME lead to a decision.
            if (!Active) {
                return;
            }

            if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, CLIP_NAME, animationName)) {
                return;
            }

            _brain.OnDecisionNeeded(DECISION_TOPIC_FURY_INCREASED);
        }

        private void OnAnimationTrigger(ref TriggerCallback triggerCallback) {
            // Reacts to this trigger string from any clip and refreshes the icons at the point the
            // animation marks.
            if (triggerCallback.strValue == "IncreaseFuryFeedback") {
                UpdateFuryVisualFeedback();
            }
        }

        /// <summary>
        /// Expects at least three children. The first is always shown, the second when fury is
        /// above 0 and the third when it is above 1, so at level 1 the first two are visible.
        /// </summary>
        private void UpdateFuryVisualFeedback() {
            if (!_furyContainer || _brain == null) {
                return;
            }

            _furyContainer.GetChild(0).gameObject.SetActive(true);
            _furyContainer.GetChild(1).gameObject.SetActive(_brain.CurrentFuryLevel > 0);
            _furyContainer.GetChild(2).gameObject.SetActive(_brain.CurrentFuryLevel > 1);
        }
    }
}
