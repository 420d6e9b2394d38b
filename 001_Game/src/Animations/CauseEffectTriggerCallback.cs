/*
 * Listens for frame events from either animator component on the same GameObject and, when an
 * event's string matches a CauseAndEffect id known to SelectorsManager, activates that
 * CauseAndEffect's GameObject.
 */
using UnityEngine;
using Game.Scripts.Components.SpriteAnimations;

namespace Animations
{ 
    public class CauseEffectTriggerCallback : MonoBehaviour
    {
        public tk2dSpriteAnimator animator;
        public SpriteAnimator sAnimator;

        void Start()
        {
            // Both fields are overwritten here with whatever this GameObject carries, so either
            // can end up null and is then simply not subscribed.
            animator = GetComponent<tk2dSpriteAnimator>();
            sAnimator = GetComponent<SpriteAnimator>();
            if (animator != null)
            {
                animator.AnimationEventTriggered += EnableGameObject;
            }

            if (sAnimator != null)
            {
                sAnimator.onAnimationTrigger += EnableGameObjectSpriteAnimator;
            }
        }

        void EnableGameObject(tk2dSpriteAnimator anima, tk2dSpriteAnimationClip clip, int frame)
        {
            // Event strings that resolve to no CauseAndEffect are ignored instead of reaching
            // EnableCauseEffectByName, where a null lookup would throw on .gameObject.
            if (SelectorsManager.GetCauseAndEffectById(clip.GetFrame(frame).eventInfo) != null)
            {
                EnableCauseEffectByName(clip.GetFrame(frame).eventInfo);
            }
        }

        void EnableGameObjectSpriteAnimator(int frame, SpriteAnimator.AnimationTrigger trigger)
        {
            if (SelectorsManager.GetCauseAndEffectById(trigger.stringValue) != null)
            {
                EnableCauseEffectByName(trigger.stringValue);
            }
        }

        public void EnableCauseEffectByName(string name)
        {
            SelectorsManager.GetCauseAndEffectById(name).gameObject.SetActive(true);
        }
    }
}
