/*
 * Shared hurt-state logic for a character's state machine. The constructor looks up the "Hurt" and
 * "Hurt_Air" clips and subscribes to the animator's finish event; the finalizer unsubscribes.
 * PerformStart resets physics, turns to face the hit, lowers a high airborne sprite, plays the
 * ground or air clip, pushes the body back and shakes it on the ground. PerformStep switches to
 * "HurtInTheAir" once falling fast enough, PerformFixedStep moves the body within limits, and
 * PerformStop resets the hurt box and stops the shake. When a hurt clip finishes and the grabbed
 * state matches this instance's mode, the caller's callback runs.
 */
using System;
using Game.Combat.Common.Extensions.State;
using Game.Common.Helpers;
using Game.Scripts.Components.ClipAnimators;
using DG.Tweening;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.Scripts.Behaviours
{
    public class HurtBehaviour
    {
        private readonly string                   _stateName;
        private readonly Selector                 _selector;
        private readonly StateMachineMB           _stateMachine;
        private readonly IClipAnimator            _clipAnimator;
        private readonly Animations               _animations;
        /// <summary>
        /// Marks the instance that handles hurt while grabbed. It skips displacement and only
        /// reacts to clips finishing while grabbed.
        /// </summary>
        private readonly bool                     _hurtWhileGrabbed;
        private DG.Tweening.Tweener       _shakeTweener;
        private readonly Action                   _onAnimationCompleted;
        private readonly Action                   _unsubscribeFromAnimationEvent;

        public HurtBehaviour(string stateName, Selector selector, IClipAnimator clipAnimator,
            StateMachineMB stateMachine, Action onAnimationCompleted, bool hurtWhileGrabbed = false)
        {
            _stateName     = stateName;
            _selector      = selector;
            _stateMachine  = stateMachine;
            _clipAnimator  = clipAnimator;
            _hurtWhileGrabbed = hurtWhileGrabbed;
            _shakeTweener  = null;
            _onAnimationCompleted = onAnimationCompleted;
            _animations    = new Animations
            {
                groundHurtClip = clipAnimator.GetClipByName("Hurt"),
                airHurtClip    = clipAnimator.GetClipByName("Hurt_Air")
            };

            // The returned action removes the listener and is kept for the finalizer.
            _unsubscribeFromAnimationEvent = _clipAnimator.AddOnFinishListener(OnAnimationCompleted);
        }
        
        /// <summary>
        /// Runs only when the garbage collector finalizes this object.
        /// </summary>
        ~HurtBehaviour()
        {
            _unsubscribeFromAnimationEvent?.Invoke();
        }

        private void OnAnimationCompleted(string animationName)
        {
            // For example, a normal instance (false) ignores clips that finish while the selector
            // is grabbed, and the grabbed instance ignores the rest.
            if (_selector.IsGrabbed != _hurtWhileGrabbed) return;
            // Goes on only when the state machine accepts the finished animation as the ground or
            // the air hurt clip.
            if (!_stateMachine
                 .ShouldAnimationCallbackBeProcessed(_animations.groundHurtClip.Name, animationName) &&
                !_stateMachine
                 .ShouldAnimationCallbackBeProcessed(_animations.airHurtClip.Name, animationName)) return;
            _onAnimationCompleted?.Invoke();
        }

        public void PerformStart(int hitDirection, Vector3 displacement)
        {
            _selector.PhysicBody.Reset();

            // While airborne, gravity is overridden to 20 after the physics reset.
            if (_selector.IsInAir) _selector.PhysicBody.OverrideGravity(20);
            _selector.FaceTo(hitDirection);

            // Runs before the clip starts, so the air clip begins from the corrected height.
            AdjustSpritePositionInAirIfToHigh();
            PlayHurtAnimation();
            Move(displacement);
            Shake();
        }

        public void PerformStep()
        {
            // Only airborne bodies falling faster than 3 units/s move on. For example, a vertical
            // speed of -2 stays here and -4 switches. The bundle carries the opposite of the
            // current facing.
            bool ignore = !_selector.IsInAir || _selector.PhysicBody.CurrentSpeed.y >= -3;
            if (ignore) return;
            DataBundle dataBundle = DataBundle.Create().PutFloat(-_selector.FacingDir);
            _stateMachine.SetCurrentState("HurtInTheAir", dataBundle);
        }

        public void PerformFixedStep()
        {
            _selector.PhysicBody.Update(Movement.Restriction.KeepInsideClosestLimits);
        }

        public void PerformStop()
        {
            _selector.ResetHurtBoxPosition();
            KillShakeTweener();
        }

        private void PlayHurtAnimation()
        {
            Game.Scripts.Components.ClipAnimators.IClip clip = _selector.IsInAir
                                          ? _animations.airHurtClip
                                          : _animations.groundHurtClip;

            _clipAnimator.PlayAnimation(clip);
        }

        private void AdjustSpritePositionInAirIfToHigh()
        {
            const float distanceToCompensate   = 2f;
            const float positionCompensationPerFrame = 1f;

            // Applies only when entering from a different state, not when re-entering hurt, and
            // only when the sprite is at least 2 units up. For example, a local y of 3.5 becomes
            // 2.5 and 1.5 stays unchanged. PerformStart calls this once per hit.
            if (!_selector.IsInAir || _stateMachine.previousStateName == _stateName) return;
            if (_selector.spriteTr.localPosition.y < distanceToCompensate) return;
            Transform spriteTr = _selector.spriteTr;
            Vector3 position = spriteTr.localPosition;
            position.y -= positionCompensationPerFrame;
            spriteTr.localPosition = position;
        }

        private void Move(Vector3 displacement)
        {
            // Grabbed instances leave the position to whatever is holding them.
            if (_hurtWhileGrabbed)
                return;
            
            PhysicBody physicBody = _selector.PhysicBody;
            Transform  transform  = _selector.Transform;
            // The knockback goes opposite to where the selector faces; after FaceTo, that is away
            // from the hit direction.
            int        facingDir  = -_selector.FacingDir;
            
            if (_selector.IsInAir)
            {
                // In the air the body gets a force instead. For example, facing 1 gives (-4, 2).
                physicBody.UpdateForce(new Vector2(4 * facingDir, 2));
            }
            else
            {
                // displacement.x is a pixel count, cut to an int and converted to units, then
                // moved backwards at speed 100 while staying within the closest limits.
                float distance = PixelSize.InUnityUnits((int)displacement.x);
                Movement.MoveTo(transform, transform.position + new Vector3(distance * -_selector.FacingDir, 0),
                    100f, Movement.Restriction.KeepInsideClosestLimits);
            }
        }

        private void Shake()
        {
            // No shake in the air.
            if (_selector.IsInAir) return;
            KillShakeTweener();

            Transform bodyTr = _selector.spriteTr;
            Vector3   bodyPosition  = bodyTr.localPosition;
            // Resets the sprite's X offset before a new shake, so a shake that was killed part-way
            // does not leave it off-centre.
            bodyPosition.x = 0;
            bodyTr.localPosition = bodyPosition;

            // Kept so that a later PerformStart or PerformStop can kill it.
            _shakeTweener = Game.Combat.Feedback.Shake(bodyTr, 0.5f, 0.5f, 0);
        }

        private void KillShakeTweener()
        {
            if (_shakeTweener == null) return;

            _shakeTweener.Kill();
            _shakeTweener = null;
        }

        /// <summary>
        /// Holds the two clips found in the constructor; PlayHurtAnimation picks between them
        /// depending on whether the selector is in the air.
        /// </summary>
        private struct Animations
        {
            public Game.Scripts.Components.ClipAnimators.IClip airHurtClip;
            public Game.Scripts.Components.ClipAnimators.IClip groundHurtClip;
        }
    }
}
