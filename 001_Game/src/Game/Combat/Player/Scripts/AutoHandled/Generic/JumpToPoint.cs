/*
 * Moves a selector toward a destination point at a fixed speed and lifts its sprite along a curve.
 * It then plays landing and idle animations and reports progress through three callbacks. OnEnter
 * records the destination and starting distance, subscribes to animation finishes and plays the
 * jump clip. OnUpdate steps the position each frame until the target is reached, then fires onLand
 * and starts the land clip. When the land clip finishes, idle plays and onFinished fires; OnExit
 * drops the subscription and fires onInterrupted if that finish never came.
 */
using Game.Scripts.Components.ClipAnimators;
using UnityEngine;

namespace Game.Combat.Player.Scripts.AutoHandled.Generic
{
    public class JumpToPoint : MonoBehaviour, IHandler
    {
        public enum Mode
        {
            Dynamic,
            Static
        }

        /// <summary>
        /// In Dynamic mode the target is re-read from destinationPoint every frame. In Static mode
        /// it stays at the position captured on enter.
        /// </summary>
        public Mode mode;
        public float speed = 5f;
        public AnimationCurve jumpCurve;
        public bool faceTargetPosition = true;
        public Transform destinationPoint;
        
        public string jumpAnimationName = JumpAnimationKey;
        public string landAnimationName = LandAnimationKey;
        public string idleAnimationName = IdleAnimationKey;

        public System.Action<Selector> onFinished;
        public System.Action<Selector> onLand;
        public System.Action<Selector> onInterrupted;
        
        private bool _finished;
        private bool _animationFinished;
        /// <summary>
        /// Distance from the start to the destination, measured on enter; it turns the remaining
        /// distance into the curve's input.
        /// </summary>
        private float _totalDistance;
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private System.Action _animationUnsubscribeAction;
        private Vector3 _staticPosition;
        
        private const string JumpAnimationKey = "Attack_Jump_Hold";
        private const string LandAnimationKey = "JumpLand";
        private const string IdleAnimationKey = "Idle";

        public void OnEnter(Selector selector, IClipAnimator clipAnimator)
        {
            _selector = selector;
            _staticPosition = destinationPoint.position;
            _totalDistance = Vector3.Distance(selector.Position, _staticPosition);
            _clipAnimator = clipAnimator;
            _animationFinished = false;
            _finished = false;
            // Drops a subscription left by an earlier enter that never reached OnExit, so the
            // finish handler is not registered twice.
            _animationUnsubscribeAction?.Invoke();
            
            _animationUnsubscribeAction = clipAnimator.AddOnFinishListener(OnAnimationFinished);
            clipAnimator.PlayAnimation(jumpAnimationName);
            if (faceTargetPosition)
            {
                selector.FaceTo(destinationPoint);
            }
        }

        public void OnUpdate(Selector selector, IClipAnimator clipAnimator)
        {
            if (_finished)
                return;
            
            var currentPosition = selector.Position;
            var target = mode == Mode.Dynamic ? destinationPoint.position : _staticPosition;
            var maxDistanceDelta = Time.deltaTime * speed;
            var newPosition = Vector3.MoveTowards(currentPosition, target, maxDistanceDelta);
            selector.Transform.position = newPosition;

            var distance = Vector3.Distance(selector.Position, target);
            var localSpritePosition = selector.spriteTr.localPosition;
            // MoveTowards returns the target itself once the step covers the remaining gap, so the
            // distance reaches exactly zero on arrival.
            if (distance <= 0)
            {
                _finished = true;
                onLand?.Invoke(_selector);
                selector.SpriteAnimator.Play(landAnimationName);
                localSpritePosition.y = jumpCurve.Evaluate(1f);
            }
            else
            {
                // The curve is sampled at remaining over total distance, running from 1 at the
                // start toward 0; with 10 units total and 2.5 left it is sampled at 0.25. In
                // Static mode, a selector that starts on the destination lands on the first
                // update, before any division by a zero total.
                localSpritePosition.y = jumpCurve.Evaluate(distance/_totalDistance);
            }
            
            selector.spriteTr.localPosition = localSpritePosition;
        }

        public void OnExit(Selector selector, IClipAnimator clipAnimator)
        {
            _animationUnsubscribeAction?.Invoke();
            _animationUnsubscribeAction = null;

            if (!_animationFinished)
            {
                onInterrupted?.Invoke(_selector);
            }
        }

        private void OnAnimationFinished(string finishedAnimation)
        {
            // Only the land clip's finish counts; finishes of the jump or idle clips are ignored.
            if (!finishedAnimation.Equals(landAnimationName))
            {
                return;
            }
            
            _clipAnimator.PlayAnimation(idleAnimationName);
            onFinished?.Invoke(_selector);
            // This flag is what stops OnExit from reporting an interruption.
            _animationFinished = true;
        }
    }
}
