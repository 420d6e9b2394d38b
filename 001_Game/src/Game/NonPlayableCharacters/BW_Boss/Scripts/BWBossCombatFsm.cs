using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Grabbing;
using Game.NonPlayableCharacters.Scripts.Combat;
using NonPlayableCharacters.Combat;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.BW_Boss.Scripts
{
    /// <summary>
    /// The Black Warriors boss's combat machine: it creates its Brain and hands it to its states
    /// both as an NPC brain and as the BW_Boss_Brain that the charge, the jump in the air and
    /// the fire ask for; the brain decides each frame; the boss cannot be grabbed.
    /// </summary>
    public class BWBossCombatFsm : NpcCombatFSM
    {
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            var brain = new Brain(this, _selector, GetComponentInChildren<TargetDetector>());
            _brain = brain;
            this.ConfigureHierarchy(_selector, (INpcCombatBrain)brain, (BW_Boss_Brain)brain, GetComponentInParent<Seeker>());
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
