/*
 * Counts down to a biker's explosion. For the first 2 seconds only the waiting animation plays,
 * from 2 seconds the sprite flashes red each frame, and at 4 seconds the parent state machine
 * switches to Exploding.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Bikers.Scripts {
    public class WaitingToExplode : State, IConfigurable<Selector>, IConfigurable<IClipAnimator> {
        const int TIME_TO_FLASH = 2;

        const int TIME_TO_EXPLODE = 4;

        const string WAITING_TO_EXPLODE_ANIMATION = "WaitingToExplode";
        
        private IClipAnimator _clipAnimator;
        
        private Selector _selector;

        private FlashHandler _flashHandler;

        public void Configure(Selector dependency) {
            _selector = dependency;
            _flashHandler = new FlashHandler(_selector.SpriteRenderer, Color.red);
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
        }
        
        
        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation(WAITING_TO_EXPLODE_ANIMATION, 0);
        }

        public override void PerformUpdate() {
            base.PerformUpdate();
            var currentElapsedTime = TimeSinceStarted;
            // The explosion check comes first, so no flash runs on the frame the timer expires: at
            // 3.5 seconds flashing is active, and at 4.0 the state switches.
            if (currentElapsedTime >= TIME_TO_EXPLODE) {
                ParentStateMachineMb.SetCurrentState("Exploding");
                return;
            }
            
            if (currentElapsedTime >= TIME_TO_FLASH) {
                _flashHandler.Flash(0.1f);
                _flashHandler.Update(Time.deltaTime);
            }
        }
        
        public override void PerformExit() {
            base.PerformExit();
            // The flash handler is stopped whichever transition ends the state.
            _flashHandler.Stop();
        }
    }
}
