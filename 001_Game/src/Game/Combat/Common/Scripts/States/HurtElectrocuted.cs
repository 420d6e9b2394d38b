/*
 * NPC state that plays the Hurt_Electrocuted animation. When that animation finishes, it moves the
 * combat state machine to HurtInTheAir with the same bundle it was entered with.
 */
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;

namespace Game.Combat.Common.Scripts.States
{
    public class HurtElectrocuted : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>
    {
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private const string ANIMATION_NAME = "Hurt_Electrocuted";
        private DataBundle _bundle;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            // Subscribed once per Configure call. The callback acts only on finishes that
            // ShouldAnimationCallbackBeProcessed accepts for this animation name.
            dependency.AddOnFinishListener(OnAnimationFinished);
        }

        private void OnAnimationFinished(string animationName)
        {
            if (!this.ShouldAnimationCallbackBeProcessed(ANIMATION_NAME, animationName)) return;
            _selector.CombatStateMachine.SetCurrentState("HurtInTheAir", _bundle);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _bundle = bundle;
            _clipAnimator.PlayAnimation(ANIMATION_NAME, 0);
        }
    }
}
