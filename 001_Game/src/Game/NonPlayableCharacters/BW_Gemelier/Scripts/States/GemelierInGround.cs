/*
 * A waiting state that counts down a random time but leaves early when its hit box overlaps an
 * opposing team's hurt box. In that case the enemy faces the first hurt box found and switches to
 * the state named by stateObject.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.States;
using UnityEngine;

namespace Game.NonPlayableCharacters.BW_Gemelier.Scripts.States {
    public class GemelierInGround : WaitRandomTimeAndChangeState {
        public BoxCollider2D hitBox;
        public GameObject    stateObject;
        private readonly RaycastHit2D[] _results = new RaycastHit2D[1];

        public override void PerformUpdate() {
            var options = CollisionOptions.Default;
            options.attackerTeam = _selector.Character.combatTeam;
            if (HitBox.OverlappingHurtBoxesFor(hitBox, _selector, _results, options) > 0) {
                _selector.FaceTo(_results[0].collider.transform);
                stateMachine.SetCurrentState(stateObject.name);
                return;
            }

            base.PerformUpdate();
        }

        public override void PerformExit() {
            base.PerformExit();
            // Hit reception is re-enabled whichever way the state ends.
            _selector.HitReceiver.Enable();
        }
    }
}
