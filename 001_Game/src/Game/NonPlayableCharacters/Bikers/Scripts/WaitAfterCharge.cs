/*
 * A pause after a biker's charge, during which the bike sprite, shadow, rider object and
 * reflection are hidden and the rider plays its idle riding animation. After timeToWait seconds
 * the combat state machine moves to ApproachingSide. Exit shows the hidden objects again, however
 * the state is left.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.Sprites;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Bikers.Scripts {
    public class WaitAfterCharge : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<NpcFSM> {
        public float timeToWait = 3;
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private const string IDLE_ANIMATION = "Idle";
        private NpcCombatFSM _pilotCombatFsm;
        private Transform _rigidEnemy;
        private ReflectMimetizerSpriteRenderer _reflectMimetizer;

        public void Configure(Selector dependency) {
            _selector = dependency;
            // The RidingEnemy child is stored only when it is found; ToggleComponents uses it on
            // both enter and exit.
            var maybeRigidEnemy = _selector.CombatStateMachine.transform.Find("RidingEnemy");
            if (maybeRigidEnemy) {
                _rigidEnemy = maybeRigidEnemy;
            }
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
        }

        public void Configure(NpcFSM dependency) {
            _pilotCombatFsm = dependency.CombatFsm;
        }
        
        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation(IDLE_ANIMATION, 0);
            _pilotCombatFsm.SetCurrentState("PlayAnimation", DataBundle.Create().PutString("Riding_Idle"),true);
            
            ToggleComponents(false);
        }
        
        public override void PerformUpdate() {
            base.PerformUpdate();
            // With the default of 3, the state stays at least three seconds before switching.
            if (TimeSinceStarted < timeToWait) {
                return;
            }
            _selector.CombatStateMachine.SetCurrentState("ApproachingSide");
        }
        
        public override void PerformExit() {
            base.PerformExit();
            ToggleComponents(true);
        }
        
        private void ToggleComponents(bool state) {
            if (!_reflectMimetizer) {
                // Found lazily and with inactive children included, so the lookup still succeeds
                // after an earlier toggle has deactivated the object.
                _reflectMimetizer = _selector.RootTr.GetComponentInChildren<ReflectMimetizerSpriteRenderer>(true);
            }
            _selector.SpriteRenderer.gameObject.SetActive(state);
            _selector.Shadow.gameObject.SetActive(state);
            _rigidEnemy.gameObject.SetActive(state);
            _reflectMimetizer.gameObject.SetActive(state);
        }
    }
}
