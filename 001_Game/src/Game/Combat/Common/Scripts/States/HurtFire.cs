/*
 * State that plays Hurt_Fire and, when that animation finishes, moves the selector's combat state
 * machine to HurtInTheAir with the bundle it was entered with.
 */
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;

namespace Game.Combat.Common.Scripts.States
{
    public class HurtFire : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>
    {
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private const string ANIMATION_NAME = "Hurt_Fire";

        private DataBundle _bundle;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }
        
        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // Registered at configuration rather than on enter, so finish callbacks arrive even
            // while this state is inactive; the AnimationCallbacks check decides which ones
            // proceed.
            dependency.AddOnFinishListener(OnAnimationFinished);
        }

        private void OnAnimationFinished(string animationName)
        {
            if(!AnimationCallbacks.ShouldAnimationCallbackBeProcessed(this, ANIMATION_NAME, animationName)) return;
            _selector.CombatStateMachine.SetCurrentState("HurtInTheAir", _bundle);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Kept so the follow-up state receives the same bundle.
            _bundle = bundle;
            _clipAnimator.PlayAnimation(ANIMATION_NAME);
        }
    }
}
