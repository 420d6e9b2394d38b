/*
 * Decision maker for the Ninjaka enemy: whenever a state asks for a decision, it picks the next
 * state of the owning state machine by name. Some cases go straight to one state (seek a target,
 * approach, get up), and the rest use a weighted choice over six combat states. A selected target
 * is kept only for a limited time, after which the next decision returns to target seeking.
 * Distance and crowding checks come from the TargetDetector and DecisionHelper, and attack states
 * report back through OnDecisionNeeded and OnAttackFinished.
 */
using Game.Combat;
using Game.Combat.Common.Extensions;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Common.Helpers;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Ninjaka
{
    public class Brain : INpcCombatBrain
    {
        private readonly StateMachineMB _stateMachineMb;
        private readonly Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector _targetDetector;
        private readonly Selector _selector;
        private DecisionSelector _decisionSelector;
        private BoxCollider2D _shotDetector;
        private Selector _target;
        /// <summary>
        /// Counts the time a target stays chosen; Update steps it by Time.deltaTime, so the 5 is in
        /// seconds.
        /// </summary>
        private readonly Timer _refreshTargetTimer;

        public Brain(StateMachineMB stateMachine, Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector targetDetector, Selector selector, BoxCollider2D shotDetector)
        {
            _stateMachineMb = stateMachine;
            _targetDetector = targetDetector;
            _targetDetector = targetDetector;
            _selector = selector;
            _shotDetector = shotDetector;

            // Registers the six state names that DecideWeights can weight; each name must match a
            // child state of the machine.
            _decisionSelector = new DecisionSelector()
                .AddKey("Wait")
                .AddKey("JumpShotAttack")
                .AddKey("Approach")
                .AddKey("Chase")
                .AddKey("Roam")
                .AddKey("MoveAround")
                .Build();
            _refreshTargetTimer = new Timer(5);
        }

        public void OnEnemySelected(Selector target)
        {
            _target = target;
            _targetDetector.ConfigureTarget(_target);
            // Resetting here gives every newly selected target a fresh 5 seconds before
            // re-seeking.
            _refreshTargetTimer.Reset();
            OnDecisionNeeded("TargetSelected");
        }

        public void Update()
        {
            // The timer isn't stepped while there is no target, so it only runs out on an active
            // target.
            if (_target == null) return;

            _refreshTargetTimer.Step(Time.deltaTime);
        }

        public void DrawGizmosSelected()
        {

        }

        public GameObject GetTarget()
        {
            // Only valid after OnEnemySelected, since _target is dereferenced without a null
            // check.
            return _target.Transform.gameObject;
        }

        public void OnBeHurt()
        {
            OnDecisionNeeded("OnHurt");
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
            // Checks run in priority order: a lost, dead or expired target first, then being off
            // screen, then distance to the target.
            if (_target == null || _target.IsDead || _refreshTargetTimer.IsCompleted)
            {
                SetState("SeekingTarget");
                return;
            }

            if (!DecisionHelper.InsideScreenBounds(_selector.Position))
            {
                SetState("Approach");
                return;
            }

            if (_targetDetector.isNearby)
            {
                DecideWhenCloseToEnemy();
                return;
            }

            DecideWhenFarFromEnemy();
        }

        private void DecideWhenCloseToEnemy()
        {
            if (DecisionHelper.MaxNumbersOfAttackersAround(_selector, _target.Transform.position))
            {
                // Too many attackers already around the target, so only Roam 20, Wait 40 and
                // MoveAround 30 get weight, and JumpShotAttack, Chase and Approach get zero.
                DecideWeights(0, 0, 20, 40, 0, 30);
            }
            else if (TooNear())
            {
                DecideWeights(0, 0, 50, 0, 0, 50);
            }
            else if (SamePlane())
            {
                if (CanReachByJumpShot())
                {
                    // Same plane and target not hurt: JumpShotAttack gets 80 of the 100 total
                    // weight, with Wait and MoveAround at 10 each.
                    DecideWeights(80, 0, 0, 10, 0, 10);
                }
                else
                {
                    DecideWeights(0, 60, 20, 10, 0, 20);
                }
            }
            else
            {
                // On a different plane the jump shot gets no weight: Chase 40, Wait 20, MoveAround
                // 40.
                DecideWeights(0, 40, 0, 20, 0, 40);
            }
        }

        private void DecideWhenFarFromEnemy()
        {
            if (DecisionHelper.MaxNumbersOfAttackersAround(_selector, _target.Transform.position))
            {
                DecideWeights(0, 0, 50, 50, 0, 0);
            }
            else
            {
                // Far away with a target that isn't crowded: Roam 5, Wait 25, Approach 40,
                // MoveAround 30.
                DecideWeights(0, 0, 5, 25, 40, 30);
            }
        }

        public void OnAttackFinished(string name, bool success)
        {
            // A successful attack leads to Roam, and a failed one goes back to target seeking.
            SetState(success ? "Roam" : "SeekingTarget");
        }

        public bool IsAttacking()
        {
            var stateName = _stateMachineMb.currentStateName;
            // Chase counts as attacking alongside the jump shot.
            return stateName == "Chase" || stateName == "JumpShotAttack";
        }

        // ************************** Private members

        private bool TooNear()
        {
            // Less than 2 world units between the two positions counts as too near.
            return Vector3.Distance(_selector.Position, _target.Position) < 2;
        }

        private bool SamePlane()
        {
            if (_target == null) return false;

            return DecisionHelper.SamePlane(_selector.Position, _target.Position);
        }

        private bool CanReachByJumpShot()
        {
            return !_target.IsHurtInAnyForm;
        }

        /// <summary>
        /// Weights are matched to state names by key, so the parameter order differing from the
        /// AddKey order has no effect. Clear drops the previous weights, and Decide returns the
        /// state name to enter.
        /// </summary>
        private void DecideWeights(
            int jumpAttack = 0,
            int chase = 0,
            int roam = 0,
            int wait = 0,
            int approach = 0,
            int moveAround = 0)
        {
            _decisionSelector.Clear();

            var sending = _decisionSelector
                .PutWeight("JumpShotAttack", jumpAttack)
                .PutWeight("Chase", chase)
                .PutWeight("Roam", roam)
                .PutWeight("Wait", wait)
                .PutWeight("Approach", approach)
                .PutWeight("MoveAround", moveAround)
                .Decide();

            SetState(sending);
        }

        private void SetState(string newState)
        {
            _stateMachineMb.SetCurrentState(newState);
        }
    }

}
