/*
 * The axe-man combat state machine builds its own axe and brain during initialization. It then
 * injects the brain, pathfinding seeker and axe into its child states, and steps the brain after
 * each base update. It owns the axe instance, deactivating it when this component is disabled and
 * destroying it along with this component.
 */
using System;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Viking_AxeMan.Scripts.Axe;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Viking_AxeMan.Scripts
{
    public class VikingAxeManCombatFsm : NpcCombatFSM
    {
        public GameObject axePrefab;
        public BoxCollider2D axeHitBoxChecker;
        private Axe.Axe _axe;
        

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            var seeker = GetComponentInParent<Pathfinding.Seeker>();
            var targetDetector = GetComponentInChildren<TargetDetector>();

            // Instantiated without a parent, so its lifetime is handled by OnDestroy and
            // OnDisable.
            _axe = Instantiate(axePrefab).GetComponent<Axe.Axe>();
            // Starting inactive is what makes IsReadyToBeThrown true before the first throw.
            _axe.Disable();
            
            _brain = new Brain(this, _axe, targetDetector, axeHitBoxChecker, _selector);
            // Must run after the brain exists, since states such as ThrowAxeAttack receive it
            // through Configure.
            Game.Combat.Common.Extensions.StateMachineMB.ComponentInjector.ConfigureHierarchy(this, _brain, seeker, _axe);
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
            // A release matters only from the Grabbed state, where it sends the NPC straight into
            // a melee attack.
            if(!currentStateName.Equals("Grabbed"))
                return;
            
           _brain.OnBeReleased();
        }

        private void OnDestroy()
        {
            if (_axe)
                Destroy(_axe.gameObject);
        }

        private void OnDisable()
        {
            if(_axe)
                _axe.gameObject.SetActive(false);
        }
    }
}
