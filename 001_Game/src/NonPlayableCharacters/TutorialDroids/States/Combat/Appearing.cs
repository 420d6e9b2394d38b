/*
 * Plays the hologram effect that brings a droid back when it enters the Appearing state. On entry
 * it starts the idle clip, makes the sprite and shadow fully opaque, turns off hit reception and
 * runs a hologram operation on the sprite material. When that operation completes, hits are turned
 * back on and the combat machine moves to SeekingTarget. The shadow's starting alpha, read during
 * configuration, is the level it fades back to after each entry and exit.
 */
using System;
using DG.Tweening;
using Game.Combat;
using Game.Combat.Common;
using static Game.Common.Shaders.Hologram;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace NonPlayableCharacters.TutorialDroids.States.Combat
{
    public class Appearing : State,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>
    {
        /// <summary>
        /// Clip name looked up when the IClipAnimator dependency is configured, so changing it
        /// later has no effect on the cached clip.
        /// </summary>
        public string animationToPlay = "Idle1";
        
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private IClip _clip;
        /// <summary>
        /// Resting shadow alpha; Configure(Selector) replaces this default with the shadow's alpha
        /// at configuration time.
        /// </summary>
        private float _shadowAlpha = 0.3f;
        private Tweener _alphaTweener;
        private Tweener _alphaShadowTweener;
        private Operation _hologramOperation;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            // Captured once, before any fade has changed the shadow, so later fades return it to
            // this level.
            _shadowAlpha = _selector.Shadow.GetAlpha();
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clip = _clipAnimator.GetClipByName(animationToPlay);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            KillAppearingAnimation();
            _clipAnimator.PlayAnimation(_clip, 0, -1);
            RestoreSpriteAlpha();
            // The int in the bundle is the hologram type index, which TutorialDroidFSM.Resurrect
            // puts there from its resurrectAnimationType.
            PerformHologramAnimation(bundle.GetInt());
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Kills any running shadow fade before RestoreSpriteAlpha starts a new one, so two
            // tweens never write the same alpha.
            KillAppearingAnimation();
            RestoreSpriteAlpha();
        }

        private void KillAppearingAnimation()
        {
            _alphaTweener?.Kill();
            _alphaTweener = null;
        }

        private void PerformHologramAnimation(int type)
        {
            // Hits stay off for the whole hologram effect; the completion callback is the only
            // place in this state that turns them back on.
            _selector.HitReceiver.Disable(true);
            var operation = GetHologramOperationFor(type, () =>
            {
                _selector.HitReceiver.Enable();
                StateMachine().SetCurrentState(Droid1Combat.States.SEEKING_TARGET);
            });
            operation.Execute();
        }

        private void RestoreSpriteAlpha()
        {
            var color = _selector.SpriteRenderer.color;
            color.a = 1;
            _selector.SpriteRenderer.color = color;
            _selector.Shadow.SetAlpha(1);
            
            // Shadow jumps to 1 and then tweens back to the resting alpha over one second; for
            // example, with a resting value of 0.3 it goes from 1 to 0.3.
            _alphaTweener = DOTween.To(() =>
            {
                return _selector.Shadow.GetAlpha();
            }, alpha =>
            {
                _selector.Shadow.SetAlpha(alpha);
            }, _shadowAlpha, 1);
        }
        private Operation GetHologramOperationFor(int hologramTypeIndex, Action onComplete)
        {
            // The operation is built once and then reused, so the type index and completion
            // callback from the first call are the ones every later entry runs.
            if (_hologramOperation != null) return _hologramOperation;

            var type = (HologramType) hologramTypeIndex;
            _hologramOperation = new Operation(
                _selector.SpriteRenderer.material,
                type,
                1,
                onComplete);
            return _hologramOperation;
        }

        private void OnDisable()
        {
            // Stops a hologram operation that is still running when the component is disabled, so
            // its completion callback does not fire afterwards.
            _hologramOperation?.Cancel();
        }
    }
}
