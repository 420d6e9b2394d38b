using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Grabbing;
using NonPlayableCharacters.Combat;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Boss
{
    /// <summary>
    /// The Iron Pin-Ups boss's combat machine: it creates its Brain, hands it and the selector to
    /// its states (the jumps and the teleport among them), lets the brain decide each frame, and
    /// cannot be grabbed.
    /// </summary>
    public class IPBossCombatFsm : NpcCombatFSM
    {
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            var seeker = GetComponentInParent<Seeker>();
            var targetDetector = GetComponentInChildren<TargetDetector>();
            // A new brain on every Initialize, as the other bosses do, handed again to the states.
            _brain = new Brain(this, _selector, targetDetector);
            this.ConfigureHierarchy(_selector, _brain, seeker);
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

        public override bool OnGrab(IGrabber grabber)
        {
            // The boss cannot be grabbed.
            return false;
        }

        public override void OnRelease()
        {
            if (!currentStateName.Equals(States.Grabbed.Name)) return;
            _brain.OnBeReleased();
        }
    }
}
