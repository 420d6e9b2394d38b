/*
 * A state that plays a get-up animation on entry and calls OnGotUp, which notifies the NPC combat
 * brain, when that clip finishes. Leaving the state re-enables the character's HitReceiver. All
 * three Configure calls must have run before the state is entered.
 */
using Game.Combat.Common.Extensions.State;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;

namespace Game.Combat.Common.Melee.States
{
    public class GetUp : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<INpcCombatBrain>
    {
        public string animationToPlay = "GetUp";
        
        private IClip _clip;

        protected Selector _selector;
        private IClipAnimator _clipAnimator;
        protected INpcCombatBrain _brain;

        public void Configure(Selector configuredSelector)
        {
            _selector = configuredSelector;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // The clip is resolved from animationToPlay here, so changing that field later has no
            // effect. The listener is called for every finished clip, and
            // AnimationCallbacks.ShouldAnimationCallbackBeProcessed filters which ones reach
            // OnGotUp.
            _clip = _clipAnimator.GetClipByName(animationToPlay);
            _clipAnimator.AddOnFinishListener(OnAnimationCompleted);
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        private void OnAnimationCompleted(string endedAnimation)
        {   
            var clipName = _clip?.Name;
            if (!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, clipName, endedAnimation)) return;
            
            OnGotUp();
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _selector.ResetSpritePosition();
            PlayAnimation();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _selector.HitReceiver.Enable();
        }

        protected virtual void OnGotUp()
        {
            _brain.OnGetUp();
        }

        private void PlayAnimation()
        {
            _clipAnimator.PlayAnimation(_clip);
        }
    }
}
