/*
 * Runs a tutorial droid's death when the combat machine enters the Dead state. On entry it turns
 * off hit reception, plays the Death clip and an explosion sound, and sends an NPC_DEAD event.
 * Once the Death clip finishes, a listener registered during configuration fades the sprite out
 * over one second and never lets the shadow be more opaque than the sprite. Exiting the state
 * stops that fade.
 */
using System;
using DG.Tweening;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace NonPlayableCharacters.TutorialDroids.States.Combat
{
    public class Dead : State,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>
    {
        private IClipAnimator _clipAnimator;
        private Selector _selector;
        /// <summary>
        /// One event object, reused for every death; Configure(Selector) fills it with the root
        /// state machine.
        /// </summary>
        private readonly NpcDeath _event = new NpcDeath();

        private IClip _clip;
        private Tweener _fadeOutTweener;
        private Action _unsubscribeFromAnimation;

        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
            _clip = clipAnimator.GetClipByName("Death");
            
            // Removes the listener added by an earlier Configure call, so configuring twice does
            // not stack fade-outs.
            _unsubscribeFromAnimation?.Invoke();
            _unsubscribeFromAnimation = clipAnimator.AddOnFinishListener((animationFinished) =>
            {
                // Only a finished Death clip that this state should handle starts the fade; other
                // clips ending are ignored.
                if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(
                    this, _clip.Name, animationFinished)) return;

                _fadeOutTweener = DOTween.To(() =>
                {
                    return _selector.SpriteRenderer.color.a;
                }, alpha =>
                {
                    var color = _selector.SpriteRenderer.color;
                    color.a = alpha;
                    // Caps the shadow at the sprite's alpha; for example, with the shadow at 0.3
                    // and the sprite at 0.6 the shadow stays at 0.3, but at 0.2 it drops to 0.2.
                    var shadowAlpha = Mathf.Min(_selector.Shadow.GetAlpha(), alpha);
                    _selector.Shadow.SetAlpha(shadowAlpha);
                    _selector.SpriteRenderer.color = color;
                }, 0, 1);
            });
        }

        public void Configure(Selector selector)
        {
            _selector = selector;
            // Uses an as cast, so a root state machine that is not an NpcFSM reaches the event as
            // null.
            _event.SetProperties(_selector.RootStateMachine as NpcFSM);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _selector.HitReceiver.Disable(true);
            _clipAnimator.PlayAnimation(_clip, 0);
            AudioService.PlaySound("SFX_TutorialDummy_Explosion");
            EventQueue.instance.NotifyEvent("NPC_DEAD", _event);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _fadeOutTweener?.Kill();
            _fadeOutTweener = null;
        }
    }
}
