/*
 * Shakes one transform through the shared Feedback.Shake tween: Do zeroes the local x and starts
 * the tween, and Dispose kills it and zeroes x again.
 */
using DG.Tweening;
using UnityEngine;

namespace Game.Combat.Common.Scripts.Feedback
{
    /// <summary>
    /// A value type, so each copy holds its own _shakeAnimation, and Dispose on one copy does not
    /// see a tween started through another.
    /// </summary>
    public struct TransformShaker
    {
        private readonly Transform _transform;
        private Tweener _shakeAnimation;
        
        public TransformShaker(Transform transform)
        {
            _transform = transform;
            _shakeAnimation = null;
        }

        public void Do()
        {
            // Zeroing x first makes each shake start from the resting horizontal position, not
            // from wherever an earlier shake left it.
            ResetHorizontalLocalPosition();
            _shakeAnimation = Game.Combat.Feedback.Shake(_transform, 0.3f, 0.5f, 0f, 25);
        }

        public void Dispose()
        {
            // With no tween running this returns at once, so repeated calls do nothing.
            if (_shakeAnimation == null) return;
            
            // Kill(false) stops the tween without completing it, so the position is left mid-shake
            // until the reset below.
            _shakeAnimation.Kill(false);
            _shakeAnimation = null;
            ResetHorizontalLocalPosition();
        }

        private void ResetHorizontalLocalPosition()
        {
            var transformPosition = _transform.localPosition;
            transformPosition.x = 0;
            _transform.localPosition = transformPosition;
        }
    }
}
