/*
 * Deactivates its GameObject when an animation finishes on either the tk2d animator or the
 * SpriteAnimator found on it; with both present, whichever finishes first does so. The handlers
 * are attached once, in Awake.
 */
using UnityEngine;

namespace Game.Common.Helpers
{
    public class DisableAfterAnimationFinish : MonoBehaviour
    {
        private void Awake()
        {
            var tk2dAnimator = GetComponent<tk2dSpriteAnimator>();
            
            if(tk2dAnimator)
            {
                tk2dAnimator.AnimationCompleted += (animator, clip) => gameObject.SetActive(false);
            }
            
            var spriteAnimator = GetComponent<Scripts.Components.SpriteAnimations.SpriteAnimator>();

            if(spriteAnimator)
            {
                spriteAnimator.onAnimationEnded += (animator, animationFinished) => gameObject.SetActive(false);
            }
        }
    }
}
