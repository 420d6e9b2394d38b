/*
 * Combat state machine for the Karateka that builds its Brain from a parent Seeker, a child
 * TargetDetector and the selector, then hands the brain and seeker to the child states. Each
 * update runs the base machine first and then ticks the brain. Weak hits taken while waiting to
 * counter skip normal hit handling and lead to a counter attack instead.
 */
using System;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.NonPlayableCharacters.Scripts.Combat;
using global::NonPlayableCharacters.Combat;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;
using Brain = Game.NonPlayableCharacters.IP_Karateka.Scripts.Brain;

namespace Game.NonPlayableCharacters.IP_Karateka
{
    public class IPKaratekaCombatFsm : NpcCombatFSM
    {
        public static class States
        {
            public const string SEEKING_TARGET = "SeekingTarget";
            public const string CHASE_FOR_STEP_BACK_ATTACK = "ChaseForStepBackAttack";
            public const string CHASE_FOR_STATIC_ATTACK = "ChaseForStaticAttack";
            /// <summary>
            /// The string value is "ChaseForCounterAttack", not the constant's own name, so OnHit
            /// matches a state registered under that string.
            /// </summary>
            public const string CHASE_FOR_STATIC_FOR_COUNTER_ATTACK = "ChaseForCounterAttack";
            public const string APPROACH = "Approach";
            public const string MOVE_AROUND = "MoveAround";
            public const string WAIT = "Wait";
            public const string ROAM = "Roam";
            public const string APPROACH_SCREEN_CENTER = "ApproachScreenCenter";
            public const string WAIT_AND_COUNTER = "WaitAndCounter";
            public const string STEP_BACK_ATTACK = "StepBackAttack";
            public const string COUNTER_ATTACK = "CounterAttack";
            public const string PERFORM_STATIC_ATTACK = "StaticAttack";
            public const string PERFORM_STEP_BACK_ATTACK = "StepBackAttack";
            public const string APPROACH_COUNTER = "ApproachCounter";
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            var seeker = GetComponentInParent<Seeker>();
            var targetDetector = GetComponentInChildren<Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector>();
            
            // Brain needs the selector that base.Initialize sets up, so base must run first.
            _brain = new Brain(this, targetDetector, _selector);
            // Passes the brain and seeker down to the child states.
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

        public override HitResult OnHit(HitDescriptor hit)
        {
            // Normal handling applies unless the current state is one of the two counter-waiting
            // states, and strong hits go to base even then, so only weak hits start a counter.
            if ((currentStateName != States.CHASE_FOR_STATIC_FOR_COUNTER_ATTACK &&
                 currentStateName != States.WAIT_AND_COUNTER) || 
                hit.isStrong) return base.OnHit(hit);
            
            // A hit already in the registry is ignored and reports False, so an attack that
            // overlaps on several frames counts once.
            if (_hitHandler.IsAttackInRegistry(hit)) return HitResult.False;
            _flashHandler.Flash(0.1f);
            _hitHandler.RegisterAttack(hit);
            Selector.HitReceiver.Disable();
            // After the 0.2 pause the machine switches to CounterAttack, and the hit still reports
            // Hit to the attacker.
            Selector.PerformPause(0.2f, () =>
            {
                SetCurrentState(States.COUNTER_ATTACK);
            });
            Selector.HitReceiver.Enable();
            return HitResult.Hit;
        }

        public override void OnRelease()
        {
            // Only a release from the Grabbed state hands control back to the brain.
            if (!currentStateName.Equals("Grabbed")) return;
            _brain.OnBeReleased();
        }
    }
}
