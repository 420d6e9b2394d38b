/*
 * Boxer-specific combat state machine: it builds the boxer Brain, injects it and a ghost trail
 * into its states, and routes grab, release and hit events. Each update runs the base machine
 * first, then the brain. While a state has registered an IBoxerHitHandler, as Cover does between
 * enter and exit, incoming hits go to that handler instead of the base handling.
 */
using System;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Common.States.Attack;
using Game.Combat.Grabbing;
using Game.Scripts;
using Game.Scripts.Components.GhostSprite;
using NonPlayableCharacters.Combat;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Boxer.Scripts
{
    public class IP_BoxerCombatFsm : NpcCombatFSM
    {
        public GameObject ghostTrailPrefab;
        public Attack movementAttack;
        private IBoxerHitHandler _boxerHitHandler;
        private GhostTrail _ghostTrail;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            var seeker = GetComponentInParent<Seeker>();
            var targetDetector = GetComponentInChildren<global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector>();

            // The ghost trail is instantiated once and reused on later Initialize calls.
            if (!_ghostTrail)
            {
                _ghostTrail = Instantiate(ghostTrailPrefab).GetComponent<GhostTrail>();
            }

            _ghostTrail.gameObject.name = "PlayerGhostTrail";
            _ghostTrail.defaultColor = Color.red;
            _selector.SetGhostTrail(_ghostTrail);
            
            ComponentInjector.ConfigureHierarchy(this, _ghostTrail);
            // The brain is created after the ghost trail has been injected, then injected itself
            // together with the seeker and target detector, so states such as Cover receive it.
            _brain = new Brain(this, _selector, targetDetector,movementAttack);
            ComponentInjector.ConfigureHierarchy(this, _brain as Brain, seeker, targetDetector);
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
            // The brain is asked first, and && short-circuits, so the base grab is skipped while
            // covering.
            return ((Brain)_brain).OnGrabbed() && base.OnGrab(grabber);
        }

        public override void OnRelease()
        {
            // A release only matters from the Grabbed state.
            if (!currentStateName.Equals("Grabbed"))
            {
                return;
            }

            _brain.OnBeReleased();
        }

        public override HitResult OnHit(HitDescriptor hit)
        {
            if (_boxerHitHandler != null)
            {
                // The registered handler receives the default hit handler so it can delegate
                // registry checks and registration.
                return _boxerHitHandler.OnHit(hit, _hitHandler);
            }
            return base.OnHit(hit);
        }

        public void RegisterHitHandler(IBoxerHitHandler hitHandler)
        {
            _boxerHitHandler = hitHandler;
        }

        public void DeRegisterHitHandler(IBoxerHitHandler hitHandler)
        {
            // Clears whichever handler is set, whatever the argument.
            _boxerHitHandler = null;
        }
    }
}
