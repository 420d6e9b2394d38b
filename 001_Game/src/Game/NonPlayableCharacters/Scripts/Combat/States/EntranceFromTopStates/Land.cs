/*
 * Plays the landing clip that ends an entrance from above, then calls OnLandFinished on the given
 * EntranceFromTop once that clip finishes.
 */
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.NonPlayableCharacters.Scripts.Combat.States.EntranceFromTopStates
{
    public class Land : State, IConfigurable<IClipAnimator>, IConfigurable<EntranceFromTop>
    {
        private IClipAnimator _clipAnimator;
        private EntranceFromTop _entranceJumpFromBehind;

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // The listener is registered at configuration rather than on entry, so Configure has
            // to run first, and the callback hears about every clip this animator finishes.
            _clipAnimator.AddOnFinishListener(OnAnimationFinished);
        }
        public void Configure(EntranceFromTop dependency) { _entranceJumpFromBehind = dependency; }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _clipAnimator.PlayAnimation("Land");

        }

        private void OnAnimationFinished(string animationName)
        {
            // Finishes the helper rejects for the Land clip and this state are dropped here.
            if (!this.ShouldAnimationCallbackBeProcessed("Land", animationName)) return;
            _entranceJumpFromBehind.OnLandFinished();
        }
    }
}
