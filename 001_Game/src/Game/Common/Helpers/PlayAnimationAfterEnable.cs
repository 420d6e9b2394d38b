/*
 * Restarts animation each time the object is enabled: a tk2d animator replays its clip from frame
 * 0 and a SpriteAnimator is told to play, whichever of them are present.
 */
using UnityEngine;

namespace Game.Common.Helpers
{
    public class PlayAnimationAfterEnable : MonoBehaviour {

        private void OnEnable() {
            tk2dSpriteAnimator tkAnimator = GetComponent<tk2dSpriteAnimator>();
            if(tkAnimator) {
                tkAnimator.PlayFrom(0);
            }

            var animator = GetComponent<Scripts.Components.SpriteAnimations.SpriteAnimator>();
            
            if(animator) {
                animator.Play();
            }
        }
    }
}
