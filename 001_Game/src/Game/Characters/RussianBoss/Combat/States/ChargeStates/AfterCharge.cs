/*
 * Boss state that follows a charge. On enter it flips the boss's facing and plays
 * "AligningImpulse", and when that clip finishes it calls WaitAfterChargeDone on the charge
 * listener. The finish listener is registered once, in Configure, and filters out clips that
 * belong to other states.
 */
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;

namespace Game.Characters.RussianBoss.Combat.States.ChargeStates
{
    public class AfterCharge : State, 
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<IChargeListener>
    {
        Selector _selector;
        IClipAnimator _clipAnimator;
        IClip _clip;

        IChargeListener _chargeListener;

        public void Configure(Selector dependency)
        {
            this._selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            this._clipAnimator = dependency;
            this._clip = dependency.GetClipByName("AligningImpulse");
            this._clipAnimator.AddOnFinishListener(OnAnimationCompleted);
        }
        
        public void Configure(IChargeListener dependency)
        {
            this._chargeListener = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            // The facing is flipped before the clip starts, so the animation plays in the new
            // direction.
            this._selector.FlipFacingDir();
            this._clipAnimator.PlayAnimation(_clip);
        }
        
        /// <summary>
        /// The argument is the name of the clip that just finished; only this state's clip goes on
        /// to notify the listener.
        /// </summary>
        void OnAnimationCompleted(string action)
        {
            if (!this.ShouldAnimationCallbackBeProcessed(_clip.Name, action))
            {
                return;
            }

            this._chargeListener.WaitAfterChargeDone();
        }
    }
}
