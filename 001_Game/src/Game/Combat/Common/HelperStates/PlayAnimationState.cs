/*
 * Animation-playing helper state: Configure stores the animator and resolves the clip named by
 * animationName, and each entry plays either a clip name passed in the entry bundle or that
 * configured clip.
 */
using Game.Combat.Common.Extensions.State;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.HelperStates
{
    public class PlayAnimationState : State, IConfigurable<IClipAnimator>
    {
        public string animationName = string.Empty;
        
        private IClipAnimator _clipAnimator;
        private IClip _clip;
        
        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
            _clip = _clipAnimator.GetClipByName(animationName);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            
            // A non-empty bundle string takes priority and replaces the cached clip, so the next
            // plain entry finds a name mismatch below and resolves animationName again.
            var finishedAnimation = bundle.GetString();

            if (!string.IsNullOrEmpty(finishedAnimation))
            {
                _clip = _clipAnimator.GetClipByName(finishedAnimation);
                _clipAnimator.PlayAnimation(_clip);
                
                return;
            }

            if (animationName.Equals(string.Empty))
            {
                Debug.LogWarning("Animation state from object " + name + " does not have animation configured, unable to play animation");
                return;
            }
            
            // Re-resolving also covers animationName being changed after Configure.
            if (_clip == null || _clip.Name != animationName)
            {
                _clip = _clipAnimator.GetClipByName(animationName);
            }

            _clipAnimator.PlayAnimation(_clip);
        }
    }
}
