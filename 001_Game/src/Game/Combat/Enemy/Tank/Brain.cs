/*
 * Decides what a heavy melee enemy does next by weighing static attacks, charges, chasing,
 * roaming, idling and moving around against the target's distance and how crowded the target
 * already is. OnEnemySelected stores the target, resets the refresh timer and asks for the first
 * decision. Update and the state callbacks ask again as the fight goes on. A charge starts outside
 * the weighted choice when the PreparedForCharge subject arrives with the target in charge reach.
 * A missing or dead target, or a completed refresh timer, sends the machine to SeekingTarget.
 */
using Game.Combat.Common;
using Game.Common.Helpers;
using Game.Combat.Common.Extensions.StateMachineMB;
using ElreZo.StateMachine;
using UnityEngine;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;

namespace Game.Combat.Enemy.Tank
{
    public class Brain : INpcCombatBrain
    {
        private readonly Selector _selector;
        private readonly StateMachineMB _stateMachine;
        private Selector _target;

        private DecisionSelector _decisionSelector;
        private readonly Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector _targetDetector;
        /// <summary>
        /// Subject that, with the target within HORIZONTAL_REACH_DISTANCE_FOR_CHARGE (16), skips
        /// the weighted choice and starts AnticipateCharge.
        /// </summary>
        private const string PREPARE_CHARGE_DECISION = "PreparedForCharge";
        /// <summary>
        /// The static attack uses a reach of 3 and a plane tolerance of 0.5, while the charge check
        /// uses a reach of 16.
        /// </summary>
        private const float HORIZONTAL_REACH_DISTANCE_FOR_STATIC_ATTACK  = 3f;
        private const float HORIZONTAL_REACH_DISTANCE_FOR_CHARGE  = 16f;
        private const float SAME_PLANE_FOR_STATIC_ATTACK          = .5f;
        private const float SAME_PLAN_FOR_CHARGE                  = 1.2f;
        /// <summary>
        /// Built with 5 and stepped by frame delta. Its completion makes OnDecisionNeeded drop the
        /// target.
        /// </summary>
        private readonly Timer _refreshTargetTimer;

        public Brain(StateMachineMB stateMachine, Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector targetDetector, Selector selector)
        {
            _stateMachine   = stateMachine;
            _selector       = selector;
            _targetDetector = targetDetector;
            _decisionSelector   = new DecisionSelector()
                                    .AddKey("PrepareStaticAttack")
                                    .AddKey("Chase")
                                    .AddKey("Roam")
                                    .AddKey("Idle")
                                    .AddKey("Approach")
                                    .AddKey("MoveAround")
                                    .AddKey("PrepareCharge")
                                    .Build();

            _refreshTargetTimer = new Timer(5);
        }

        public void OnEnemySelected(Selector targetSelector)
        {
            _target = targetSelector;
            _targetDetector.ConfigureTarget(targetSelector);

            // The reset comes before the decision, because the decision treats a completed timer
            // as a lost target.
            _refreshTargetTimer.Reset();

            OnDecisionNeeded("TargetSelected");
        }

        public void Update()
        {
            if (_target == null)
                return;

            _refreshTargetTimer.Step(Time.deltaTime);

            string currentState = _stateMachine.currentStateName;

            // While chasing or roaming, getting within static-attack plane and reach re-runs the
            // full decision with subject NEAR, which can lead to PrepareStaticAttack.
            if (currentState == "Chase" || currentState == "Roam")
            {
                if (SamePlane(SAME_PLANE_FOR_STATIC_ATTACK) && CanReach(HORIZONTAL_REACH_DISTANCE_FOR_STATIC_ATTACK))
                {
                    OnDecisionNeeded("NEAR");
                }
            }
        }

        public void DrawGizmosSelected()
        {
            if (_target == null)
                return;

            Gizmos.color = Color.cyan;
            // Draws a line from the tank to its target, only when a target is set.
            Gizmos.DrawLine(_selector.Position, _target.Position);
        }

        public GameObject GetTarget()
        {
            return _target.Transform.gameObject;
        }

        public void OnBeHurt()
        {
            _stateMachine.SetCurrentState("SeekingTarget");
        }

        public void OnTimeInGroundFinished()
        {
            _stateMachine.SetCurrentState("GetUp");
        }

        public void OnGetUp()
        {
            _stateMachine.SetCurrentState("SeekingTarget");
        }

        public void OnBeReleased()
        {
            // A released tank goes straight into preparing a static attack.
            SetState("PrepareStaticAttack");
        }

        #region DECISIONS
        /// <summary>
        /// Checks run in priority order: target validity, then the charge subject, then an
        /// off-screen position (which leads to Approach), and finally the near or far weighting
        /// chosen by the detector's isNearby flag.
        /// </summary>
        public void OnDecisionNeeded(string subject)
        {
            if (_target == null || _target.IsDead || _refreshTargetTimer.IsCompleted)
            {
                SetState("SeekingTarget");
                return;
            }

            if (subject == PREPARE_CHARGE_DECISION && CanReach(HORIZONTAL_REACH_DISTANCE_FOR_CHARGE))
            {
                // The tank turns before AnticipateCharge so the charge begins already facing the
                // target.
                _selector.FaceTo(_target.Transform);
                SetState("AnticipateCharge");
                return;
            }

            if (!DecisionHelper.InsideScreenBounds(_selector.Position))
            {
                SetState("Approach");
                return;
            }

            if (!_targetDetector.isNearby)
                DecideWhenTargetIsFarAway();
            else
                DecideWhenTargetIsNear();
        }

        private void DecideWhenTargetIsFarAway()
        {
            // When the helper reports that the target already has its maximum attackers, the tank
            // only roams or idles and never charges.
            if (DecisionHelper.MaxNumbersOfAttackersAround(_selector, _target.Transform.position))
            {
                DecideWeights(roam: 50, idle: 50);
            }
            else
            {
                DecideWeights(charge: 40, roam: 10, idle: 20, approach: 10, moveAround: 20);
            }
        }

        private void DecideWhenTargetIsNear()
        {
            if (DecisionHelper.MaxNumbersOfAttackersAround(_selector, _target.Transform.position))
            {
                // For a crowded target every attacking or approaching option gets zero weight,
                // leaving idle and moving around at 50 each.
                DecideWeights(charge: 0, chase: 0, roam: 0, idle: 50, moveAround: 50, approach: 0);
                return;
            }

            // Example: on the same plane within 3 units, all 100 goes to the static attack.
            // Further away on that plane, charge, chase and move around get 30 each and idle gets
            // 10.
            if (SamePlane(SAME_PLANE_FOR_STATIC_ATTACK))
            {
                if (CanReach(HORIZONTAL_REACH_DISTANCE_FOR_STATIC_ATTACK))
                    DecideWeights(staticAttack: 100);
                else
                    DecideWeights(charge: 30, chase: 30, idle: 10, moveAround: 30);
            }
            else
            {
                DecideWeights(charge: 40, chase: 10, idle: 20, moveAround: 40);
            }
        }

        private bool SamePlane(float samePlaneDistance)
        {
            Vector3 enemyPosition = _selector.Transform.position;
            Vector3 targetPosition = _target.Transform.position;

            return DecisionHelper.SamePlane(enemyPosition, targetPosition, samePlaneDistance);
        }

        private bool CanReach(float distance)
        {
            Vector3 enemyPos = _selector.Transform.position;
            Vector3 targetPos = _target.Transform.position;
            return DecisionHelper.CanReach(enemyPos, targetPos, distance);
        }

        /// <summary>
        /// Clear drops the previous weights first. Omitted arguments stay at zero, and Decide's
        /// result becomes the next state.
        /// </summary>
        private void DecideWeights(int staticAttack = 0, int charge = 0, int chase = 0, int roam = 0, int idle = 0, int approach = 0, int moveAround = 0)
        {
            _decisionSelector.Clear();

            string newState =
                _decisionSelector.PutWeight("PrepareStaticAttack", staticAttack)
                                 .PutWeight("Chase", chase)
                                 .PutWeight("Roam", roam)
                                 .PutWeight("PrepareCharge", charge)
                                 .PutWeight("Idle", idle)
                                 .PutWeight("MoveAround", moveAround)
                                 .PutWeight("Approach", approach)
                                 .Decide();

            SetState(newState);
        }

        #endregion

        /// <summary>
        /// Any finished attack, successful or not, returns to SeekingTarget.
        /// </summary>
        public void OnAttackFinished(string name, bool success)
        {
            SetState("SeekingTarget");
        }

        private void SetState(string newStateName)
        {
            _stateMachine.SetCurrentState(newStateName, true);
        }

        /// <summary>
        /// Only the Charge and StaticAttack states count as attacking.
        /// </summary>
        public bool IsAttacking()
        {
            return _stateMachine.currentStateName == "Charge" || _stateMachine.currentStateName == "StaticAttack";
        }
    }
}
