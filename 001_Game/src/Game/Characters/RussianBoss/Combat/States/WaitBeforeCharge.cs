/*
 * Holds the boss facing the screen centre for timeToWait seconds, then switches the combat machine
 * to the next attack chosen by StateToGo.
 */
using Game.Characters.RussianBoss.Combat.Scripts;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Player;
using Game.Scripts.Components.ClipAnimators;
using Entities.Services.Time;
using ElreZo.StateMachine;
using UnityEngine;
using Time = UnityEngine.Time;

namespace Game.Characters.RussianBoss.Combat.States {
    public class WaitBeforeCharge : State, IConfigurable<Selector>, IConfigurable<IClipAnimator> {
        public float timeToWait = 1f;
        /// <summary>
        /// Reset on every entry and advanced by TimeService.DeltaTime, not Unity's Time.
        /// </summary>
        private float _timeSinceEntered = 0f;
        public string animationName;

        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private IClip _clip;
        public StateMachineMB chargeState; 
        public StateMachineMB meleeAttackState;

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);

            _timeSinceEntered = 0f;
            _clipAnimator.PlayAnimation(_clip);
            _selector.FaceTo(ScreenBounds.Get().center);
        }

        public override void PerformUpdate() {
            base.PerformUpdate();

            _timeSinceEntered += TimeService.DeltaTime;

            if (_timeSinceEntered >= timeToWait) {
                _selector.CombatStateMachine.SetCurrentState(StateToGo());
            }
        }

        public void Configure(Selector dependency) {
            _selector = dependency;
        }

        /// <summary>
        /// A dead player takes priority. At rage level 0 the boss always charges. Above that, melee
        /// and charge are picked with roughly even odds, and the linked states' object names serve
        /// as state keys.
        /// </summary>
        private string StateToGo() {
            if (SelectorsManager.Player.Character.IsDead) return "LaughtWhenPlayerIsDead";
            if (RussianBossCombatFSM.RageLevel == 0) return chargeState.name;
            return Random.Range(0f, 1f) > .5f ? meleeAttackState.name : chargeState.name;
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
            // animationName must be set before this runs, since the clip is looked up only here.
            _clip = dependency.GetClipByName(animationName);
        }
    }
}
