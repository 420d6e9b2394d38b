/*
 * Combat state machine for the bat girl that owns her Brain. Initialize gathers the pathfinding
 * Seeker, the target detector and the "JumpDetector" collider, builds the brain and configures the
 * state hierarchy with it. Each update runs the base FSM first and then the brain, so the brain's
 * jump interrupt sees the current state.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat.Common.Extensions.StateMachineMB;
using NonPlayableCharacters.Combat;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_BatGirl
{
    public class IP_BatGirlCombatFsm : NpcCombatFSM
    {
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            
            var seeker = GetComponentInParent<Seeker>();
            var targetDetector = GetComponentInChildren<TargetDetector>();
            // Requires a direct child named "JumpDetector" with a BoxCollider2D.
            var jumpDetector = transform.Find("JumpDetector").GetComponent<BoxCollider2D>();
            _brain = new Brain(this,targetDetector, jumpDetector, _selector);

            this
                .ConfigureHierarchy(_brain, seeker);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _brain.Update();
        }

        private void OnDrawGizmosSelected()
        {
            // The null check covers gizmo drawing in the editor before Initialize has created the
            // brain.
            _brain?.DrawGizmosSelected();
        }

        public override void OnRelease()
        {
            // Release only matters while grabbed; in any other state it is ignored.
            if (!currentStateName.Equals("Grabbed")) return;
            _brain.OnBeReleased();
        }
    }
}
