/*
 * Ninjaka combat state machine that finds the parent Seeker, a child TargetDetector and the
 * ShotDetector collider, then builds the Brain from them. It passes the brain and seeker to the
 * child states and ticks the brain after each base update.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.NonPlayableCharacters.Scripts.Combat;
using global::NonPlayableCharacters.Combat;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Ninjaka
{
    public class NinjakaCombatFsm : NpcCombatFSM
    {
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            var seeker = GetComponentInParent<Seeker>();
            var targetDetector = GetComponentInChildren<TargetDetector>();
            // Requires a direct child named ShotDetector that carries a BoxCollider2D.
            var shotDetector = transform.Find("ShotDetector").GetComponent<BoxCollider2D>();
            
            isRootMachine = false;
            _brain = new Brain(this, targetDetector, _selector, shotDetector);
            ComponentInjector.ConfigureHierarchy(this, _brain, seeker);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _brain.Update();
        }

        private void OnDrawGizmosSelected()
        {
            _brain?.DrawGizmosSelected();
        }

        public override void OnRelease()
        {
            if (!currentStateName.Equals("Grabbed")) return;
            // Only a release while Grabbed returns control to the brain, which restarts target
            // seeking.
            _brain.OnBeReleased();
        }
    }
}
