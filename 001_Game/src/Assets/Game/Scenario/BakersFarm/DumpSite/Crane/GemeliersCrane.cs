/*
 * Plays the crane's sprite animations in step with the demolition ball, and runs its explosion.
 * Awake caches the SpriteAnimator on the child "Sprite". Start subscribes to the ball's go-down
 * and go-up actions so the crane plays "Down" or "Up". Explode plays "Explode", shakes the camera
 * and plays a sound on each animation trigger, and calls onFinish when that animation ends.
 * demolitionBall must be assigned before Start runs.
 */
using System;
using Game.Combat;
using Game.Scripts.Components.SpriteAnimations;
using Services.Audio;
using UnityEngine;

namespace Assets.Game.Scenario.BakersFarm.DumpSite.Crane
{
    public class GemeliersCrane: MonoBehaviour
    {
        public DemolitionBall.DemolitionBall demolitionBall;
        private SpriteAnimator _spriteAnimator;

        void Awake()
        {
            _spriteAnimator = transform.Find("Sprite").GetComponent<SpriteAnimator>();
        }

        void Start()
        {
            demolitionBall.OnGoDown += () =>
            {
                _spriteAnimator.Play("Down", 0, -1, false);
            };

            demolitionBall.onGoUp += () =>
            {
                _spriteAnimator.Play("Up", 0, -1, false);
            };
        }

        public void Explode(Action onFinish)
        {
            void OnAnimationTrigger(int frame, SpriteAnimator.AnimationTrigger trigger)
            {
                Feedback.ShakeCamera(2, 10, 0.1f, 0.5f);
                AudioService.PlaySound("SFX_CarExplosion_Far");
            }

            void ExplosionFinished(SpriteAnimator animator, SpriteAnimator.Animation endedAnimation)
            {
                // Ends of other animations are ignored, so only the end of "Explode" completes the
                // call.
                if (endedAnimation.name != "Explode") return;
                // The end handler unsubscribes itself before invoking onFinish, so a later
                // animation end does not call onFinish again.
                _spriteAnimator.onAnimationEnded -= ExplosionFinished;
                onFinish();
            }
            
            // Both handlers are attached before Play, so the triggers and the end of this playback
            // reach them.
            _spriteAnimator.onAnimationEnded += ExplosionFinished;

            _spriteAnimator.onAnimationTrigger += OnAnimationTrigger;
            _spriteAnimator.Play("Explode");
        }
    }
}
