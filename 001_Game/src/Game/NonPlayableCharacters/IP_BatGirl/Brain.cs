/*
 * Chooses the bat girl's next combat state. The owning FSM calls Update each frame, and the brain
 * can switch to a jump attack there whenever the target is airborne and within reach. Callbacks
 * for hurt, ground, release, attack end and decision requests map to fixed states. A general
 * decision either re-seeks the target, brings her back on screen, or sets weights for seven states
 * in a DecisionSelector that picks one. Every choice goes through SetState on the shared
 * StateMachineMB.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;
using Game.Common.Helpers;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_BatGirl
{
    public class Brain : INpcCombatBrain
    {
        private readonly StateMachineMB _stateMachineMb;
        private readonly TargetDetector _targetDetector;
        private readonly Selector _selector;
        /// <summary>
        /// The keys registered here must match the names passed to PutWeight in DecideWeights.
        /// </summary>
        private DecisionSelector _decisionSelector;
        
        private Selector _target;
        private readonly BoxCollider2D _batHitBox;

        private readonly BoxCollider2D _jumpDetector;

        /// <summary>
        /// Reset whenever a target is chosen; once it completes, the next decision gives up on that
        /// target and goes back to "SeekingTarget".
        /// </summary>
        private readonly Timer _refreshTargetTimer;

        public Brain(StateMachineMB stateMachine, TargetDetector targetDetector,BoxCollider2D jumpDetector, Selector selector)
        {
            _stateMachineMb = stateMachine;
            _targetDetector = targetDetector;
            _selector = selector;
            _jumpDetector = jumpDetector;
            _decisionSelector = new DecisionSelector()
                .AddKey("Wait")
                .AddKey("StaticAttack")
                .AddKey("JumpAttack")
                .AddKey("Approach")
                .AddKey("Chase")
                .AddKey("Roam")
                .AddKey("MoveAround")
                .Build();
            _batHitBox = _selector.FindColliderComponent("Bat");
            // Stepped by Time.deltaTime in Update, so the count of 5 advances with frame time.
            _refreshTargetTimer = new Timer(5);
        }

        public void OnEnemySelected(Selector targetSelector)
        {
            _target = targetSelector;
            _targetDetector.ConfigureTarget(_target);
            _refreshTargetTimer.Reset();
            OnDecisionNeeded("TargetSelected");
        }
        
        public void Update()
        {
            // Without a target the timer is not stepped and no jump interrupt can happen.
            if (_target == null) return;
            _refreshTargetTimer.Step(Time.deltaTime);
            if (!_target.IsInAir || _target.IsHurtInTheAir || !SamePlane() || !CanReachByJumpAttack())
                return;
            
            //Enemy is in the air and can be attacked by jump
            var currentState = _stateMachineMb.currentStateName;
            // Only movement or idle states are interrupted; attack, hurt and grab states keep
            // running.
            if (currentState is "Roam" or "Wait" or "Chase" 
                or "Approach" or "MoveAround")
                SetState("JumpAttack");
        }

        public void DrawGizmosSelected()
        {
            if (_target == null) return;
            Gizmos.color = Color.cyan;
            var offset = _batHitBox.offset;
            Gizmos.DrawWireCube(_batHitBox.transform.position + new Vector3(offset.x, offset.y),_batHitBox.size);
            
            Gizmos.color = Color.yellow;
            // Looked up on every gizmo draw instead of being cached like the bat box.
            var jumpHitBox = _selector.FindColliderComponent("JumpHit");
            var jumpOffset = jumpHitBox.offset;
            Gizmos.DrawWireCube(jumpHitBox.transform.position + new Vector3(jumpOffset.x, jumpOffset.y), jumpHitBox.size);
            
            Gizmos.color = Color.red;
            var jumpMarkerOffset = _jumpDetector.offset;
            Gizmos.DrawWireCube(_jumpDetector.transform.position + new Vector3(jumpMarkerOffset.x, jumpMarkerOffset.y), _jumpDetector.size);
        }

        public GameObject GetTarget()
        {
            return _target.Transform.gameObject;
        }

        public void OnBeHurt()
        {
            SetState("MoveBack");
        }

        public void OnTimeInGroundFinished()
        {
            SetState("GetUp");
        }

        public void OnGetUp()
        {
            SetState("SeekingTarget");
        }

        public void OnBeReleased()
        {
            SetState("SeekingTarget");

        }

        public void OnDecisionNeeded(string subject)
        {
            // A dead target, a missing target and an expired timer all lead to a new search before
            // any weighing.
            if (_target == null || _target.IsDead || _refreshTargetTimer.IsCompleted)
            {
                SetState("SeekingTarget");
                return;
            }

            // Being off screen beats all other choices, so she always comes back into view first.
            if (!DecisionHelper.InsideScreenBounds(_selector.Position))
            {
                SetState("Approach");
                return;
            }

            if (_targetDetector.isNearby)
                DecideWhenCloseToEnemy();
            else
                DecideWhenFarFromEnemy();
        }

        private void DecideWhenCloseToEnemy()
        {
            // When the target already has the maximum number of attackers around it, she avoids
            // joining and only roams, waits or moves around.
            if (DecisionHelper.MaxNumbersOfAttackersAround(_selector, _target.Transform.position))
            {
                DecideWeights(roam:20,wait:40, moveAround:30);
            } else if (SamePlane())
            {
                // Weights in order: staticAttack 80, wait 10, moveAround 10. The fallback is chase
                // 60, roam 20, wait 10, moveAround 20.
                if (CanReachByBat())
                    DecideWeights(80, 0, 0, 0, 10, 0, 10);
                else
                    DecideWeights(0,0, 60,20, 10,0, 20);
            }
            else
            {
                // On a different plane: chase 40, wait 20, moveAround 40; no static or jump attack
                // is weighted.
                DecideWeights(0,0, 40,0,20, 0, 40);
            }
        }

        private void DecideWhenFarFromEnemy()
        {
            if (DecisionHelper.MaxNumbersOfAttackersAround(_selector, _target.Transform.position))
            {
                // Positional order is staticAttack, jumpAttack, chase, roam, wait, approach,
                // moveAround, so this is roam 50 and wait 50.
                DecideWeights(0,0, 0, 50,50,0, 0);
                return;
            }
            DecideWeights(roam:5, wait:25, approach:40, moveAround:30);
        }

        public void OnAttackFinished(string name, bool success)
        {
            if (success)
            {
                SetState("Roam");
            }
            else
            {
                SetState("SeekingTarget");
            }
        }
        
        public bool IsAttacking()
        {
            var state = _stateMachineMb.currentStateName;
            // Chase counts as attacking here even though JumpAttack does not.
            return state is "Chase" or "StaticAttack";
        }
        
        private bool CanReachByBat()
        {
            return HitBox.IsOverlappingWith(_batHitBox, _target.HitReceiver.BoxCollider2D);
        }

        private bool CanReachByJumpAttack()
        {
            // Uses physics contact (IsTouching), unlike the bat check, which uses HitBox overlap.
            return _jumpDetector.IsTouching(_target.HitReceiver.BoxCollider2D);
        }

        private bool SamePlane()
        {
            return _target != null && DecisionHelper.SamePlane(_selector.Position, _target.Position);
        }


        private void DecideWeights(
            int staticAttack = 0, int jumpAttack = 0, int chase = 0,
            int roam = 0,int wait = 0,int approach = 0, int moveAround = 0)
        {
            // Clearing first means that any weight not passed here stays at zero.
            _decisionSelector.Clear();
            var nextDecision =_decisionSelector.PutWeight("StaticAttack", staticAttack)
                .PutWeight("JumpAttack", jumpAttack)
                .PutWeight("Chase", chase)
                .PutWeight("Roam", roam)
                .PutWeight("Wait", wait)
                .PutWeight("Approach", approach)
                .PutWeight("MoveAround", moveAround)
                .Decide();
            SetState(nextDecision);
        }

        private void SetState(string newState)
        {
            _stateMachineMb.SetCurrentState(newState, true);
        }
    }
}
