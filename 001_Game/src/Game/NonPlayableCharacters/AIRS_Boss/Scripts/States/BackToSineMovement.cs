/*
 * Moves the boss toward the idle state's next position at 20 units per second and reports back to
 * the combat FSM once it lands exactly on it.
 */
using Game.Combat.Common;
using ElreZo.StateMachine;

namespace Game.NonPlayableCharacters.AIRS_Boss.Scripts.States
{
    public class BackToSineMovement : State, IConfigurable<AirsBossCombatFsm>
    {
        public Idle idleStatus;

        private AirsBossCombatFsm _combatFsm;
        
        public void Configure(AirsBossCombatFsm dependency)
        {
            _combatFsm = dependency;
        }
        
        public override void PerformUpdate()
        {
            base.PerformUpdate();

            // About 0.33 units per frame at 60 fps. MoveTowards never overshoots and returns the
            // target itself once within one step, so the exact zero check below can be reached.
            // The target is re-read every frame.
            var speed = 20 * UnityEngine.Time.deltaTime;
            var targetPosition = idleStatus.GetNextObjectPosition();
            var selectorTransform = _combatFsm._selector.Transform;
            var newPosition = UnityEngine.Vector3.MoveTowards(selectorTransform.localPosition, targetPosition, speed);
            selectorTransform.localPosition = newPosition;

            if (UnityEngine.Vector3.Distance(newPosition, targetPosition) == 0)
            {
                _combatFsm.OnFollowingSineMovementDone();
            }
        }
    }
}
