/*
 * Animation-driven state change that also plays a sound effect on entering, after the base enter
 * logic, and stops it on exit, after the base exit logic.
 */
using Game.Audio;
using Game.Combat.Player.States;

using ElreZo.StateMachine;

namespace Game.Common.States
{
    public class ChangeStateOnAnimationFinishAndPlayAudio : ChangeStateOnAnimationFinish
    {
        public AudioEventDescriptor soundEffect;

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            
            soundEffect.Play();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            
            soundEffect.Stop();
        }
    }
}
