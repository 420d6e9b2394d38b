/*
 * Makes the boss hand hittable for a limited time. Configure disables the hurt box, entering
 * enables it and plays "Vulnerable", and exiting disables it again. After vulnerableTime seconds
 * (5 by default), OnVulnerableTimeFinished is called.
 */
using Game.Combat.Common;
using ElreZo.StateMachine;

namespace Game.NonPlayableCharacters.AIRS_Boss.Hand.States
{
    public class Vulnerable : State, IConfigurable<AirsBossHand>
    {
        public float vulnerableTime = 5;

        private AirsBossHand _hand;

        public void Configure(AirsBossHand dependency)
        {
            _hand = dependency;
            _hand.hurtBox.Disable(false);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _hand.PlayAnimation("Vulnerable");
            _hand.hurtBox.Enable();
        }
        
        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // The check repeats every Update, so OnVulnerableTimeFinished is called on each frame
            // past the limit until the hand leaves this state.
            if (TimeSinceStarted > vulnerableTime)
            {
                _hand.OnVulnerableTimeFinished();
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _hand.hurtBox.Disable(false);
        }
    }
}
