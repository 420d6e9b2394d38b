/*
 * Falling-off-a-cliff behaviour that a state can host. On entry it hides the shadow, stops the
 * sprite animation and can send the selector to the back. Each frame it then moves the character
 * down by its physics body's vertical speed. On every update once the character is more than 10
 * units below the screen bottom, or 5 seconds have passed, it invokes the finish callback. Because
 * it is a struct, the host must update one stored value in place, since a copy keeps its own
 * timer.
 */
using System;
using Entities.Services.Time;
using Game.Combat;
using UnityEngine;

namespace Game.Combat.Common
{
    public struct FallingInCliffBehaviour
    {
        private readonly Selector _selector;
        private readonly Action _onFinished;
        private float _timeSinceEntered;
        private readonly bool _sendToBack;
        private const float MAX_TIME_IN_THIS_STATE = 5f;
        private const int SCREEN_BOTTOM_MARGIN = 10;

        public FallingInCliffBehaviour(Selector selector, bool sendToBack, Action onFinished)
        {
            _selector = selector;
            _onFinished = onFinished;
            _timeSinceEntered = 0;
            _sendToBack = sendToBack;
        }

        public void PerformEnter()
        {
            _selector.spriteTr.localPosition = Vector3.zero;
            _selector.Shadow.gameObject.SetActive(false);
            _selector.SpriteAnimator.StopPlaying();
            if (_sendToBack)
            {
                _selector.SendToBack();
            }
            _timeSinceEntered = 0;
        }

        public void PerformUpdate()
        {
            _timeSinceEntered += TimeService.DeltaTime;
            // The speed is negated, so a downward (negative) y speed gives a positive step toward
            // the point 50 units below. An upward speed gives a negative step, which MoveTowards
            // turns into upward movement.
            var fallAmount = -_selector.PhysicBody.CurrentSpeed.y * TimeService.DeltaTime;
            _selector.Transform.position =
                Vector3.MoveTowards(_selector.Position, _selector.Position - new Vector3(0, 50,0), fallAmount);

            if (_selector.Transform.position.y >= ScreenBounds.Get().bottom - SCREEN_BOTTOM_MARGIN &&
                _timeSinceEntered < MAX_TIME_IN_THIS_STATE)
                return;
            _onFinished.Invoke();
        }
        
        public void PerformFixedUpdate()
        {
            _selector.PhysicBody.Update(Movement.Restriction.None);
        }

        public void PerformExit()
        {
            _selector.Shadow.gameObject.SetActive(true);
            _selector.ResetHurtBoxPosition();
        }
    }
}
