/*
 * Variant of the animation state that plays clips by name instead of resolving and caching an
 * IClip: an entry plays the name carried in the bundle if there is one, otherwise animationName,
 * and only warns when neither is set.
 */
using Game.Combat.Common.Extensions.State;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.HelperStates
{
    public class PlayAnimationStateSpriteRenderer : State, IConfigurable<IClipAnimator>
    {
        public string animationName = string.Empty;
        
        private IClipAnimator _clipAnimator;
        
        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            var finishedAnimation = bundle.GetString();

            if (!string.IsNullOrEmpty(finishedAnimation))
            {
                // Nothing is cached here, so every entry goes straight to the animator with a
                // string.
                _clipAnimator.PlayAnimation(finishedAnimation);
                
                return;
            }

            if (animationName.Equals(string.Empty))
            {
                Debug.LogWarning("Animation state from object " + name + " does not have animation configured, unable to play animation");
                return;
            }

            _clipAnimator.PlayAnimation(animationName);
        }
    }
}
