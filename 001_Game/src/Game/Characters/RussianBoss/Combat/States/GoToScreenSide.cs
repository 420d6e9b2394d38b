/*
 * Moves the boss sideways to a point two units inside the left or right screen edge at y zero,
 * then hands control to "WaitBeforeCharge". Destination and speed are fixed on entry, and each
 * update steps toward that point while the boss turns to watch the player.
 */
using Game.Characters.RussianBoss.Combat.Scripts;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Player;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Characters.RussianBoss.Combat.States {
    public class GoToScreenSide : State, IConfigurable<Selector>, IConfigurable<IClipAnimator> {

        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private IClip _clip;
        private Vector3 _destinationPos;
        private float _moveSpeed;
        /// <summary>
        /// Stays true only until the first entry, so the first trip always goes to the right side.
        /// </summary>
        private bool _firstTime = true;

        public void Configure(Selector selector) {
            _selector = selector;
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
            _clip = _clipAnimator.GetClipByName("JumpDown");
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            
            var screenBounds = ScreenBounds.Get();
            // After the first entry, each side has roughly even odds.
            float destinationX = (_firstTime || Random.Range(0f, 1f) > .5f) ? screenBounds.right - 2f : screenBounds.left + 2f;
            _destinationPos = new Vector3(destinationX, 0);
            _clipAnimator.PlayAnimation(_clip);
            _firstTime = false;

            float distanceToTravel = Vector3.Distance(_selector.Transform.position, _destinationPos);
            // Trips shorter than a quarter of the screen width use speed 15. Longer ones use 40
            // plus 5 per rage level, for example 50 at rage level 2.
            _moveSpeed = distanceToTravel < (screenBounds.Width() / 4) ? 15 : 40
                         + 5 * RussianBossCombatFSM.RageLevel;
            _selector.FaceTo(_destinationPos);
        }

        public override void PerformUpdate() {
            base.PerformUpdate();

            Movement.MoveTo(_selector.Transform, _destinationPos, _moveSpeed);
            _selector.FaceTo(SelectorsManager.Player.transform.position);

            // Arriving within 0.1 units switches the state machine to the pre-charge wait.
            if (Vector3.Distance(_selector.Transform.position, _destinationPos) <= .1f) {
                StateMachine().SetCurrentState("WaitBeforeCharge");
            }
        }
    }
}
