/*
 * Plays the Land clip that ends a jump-from-behind entrance and calls
 * EntranceJumpFromBehind.OnLandFinished once that clip finishes.
 */
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.NonPlayableCharacters.Scripts.Combat.States.EntranceJumpFromBehindStates
{
    public class Land : State, IConfigurable<IClipAnimator>, IConfigurable<EntranceJumpFromBehind>
    {
        private IClipAnimator _clipAnimator;
        private EntranceJumpFromBehind _entranceJumpFromBehind;

        /// <summary>
        /// The finish listener is attached at configuration, so Configure must run before entry.
        /// The callback then hears every clip this animator finishes, not only its own.
        /// </summary>
        public void Configure(IClipAnimator dependency) { 
            _clipAnimator = dependency;
            _clipAnimator.AddOnFinishListener(OnAnimationFinished);
        }
        public void Configure(EntranceJumpFromBehind dependency) { _entranceJumpFromBehind = dependency; }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _clipAnimator.PlayAnimation("Land");
             
        }

        private void OnAnimationFinished(string animationName)
        {
            // Only a Land finish that the shared helper accepts for this state moves the entrance
            // on.
            if (!this.ShouldAnimationCallbackBeProcessed("Land", animationName)) return;
            _entranceJumpFromBehind.OnLandFinished(); 
        }
    }
}
