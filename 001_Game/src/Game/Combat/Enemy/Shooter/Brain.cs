/*
 * Decides what a ranged enemy does next by turning its position relative to a selected target into
 * weights over named states of its state machine. OnEnemySelected stores the target and triggers
 * the first decision, and then the per-frame Update plus callbacks such as OnShotDone and
 * OnAttackFinished drive further transitions. Decision-driven transitions go through SetState,
 * which turns the shooter toward its target before attack states. A refresh timer, reset on each
 * new target, sends the machine back to SeekingTarget once it completes, and a shot cooldown gates
 * shooting.
 */
using System;
using Entities.Services.Time;
using Game.Combat.Common;
using Game.Common.Helpers;
using Game.Combat.Common.Extensions.StateMachineMB;
using ElreZo.StateMachine;
using UnityEngine;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.BW_Shooter.Combat.Scripts;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;

namespace Game.Combat.Enemy.Shooter
{
    public sealed class Brain : INpcCombatBrain, IShooterBrain
    {
        public  const   string  DecisionSubjectCornered = "DECISION_IS_CORNERED";
        private readonly StateMachineMB _stateMachine;
        /// <summary>
        /// Time accumulated from TimeService.DeltaTime since the last OnShotDone, compared against
        /// TIME_TO_WAIT_UNTIL_NEW_SHOT by ShotIntervalPassed.
        /// </summary>
        private float _timeSinceLastShot;
        private const float TIME_TO_WAIT_UNTIL_NEW_SHOT = 5;
        private Selector _target;
        /// <summary>
        /// Vertical tolerance for SamePlane. The comparison is strict, so a height gap of exactly
        /// 0.5 counts as a different plane.
        /// </summary>
        private const float SAME_PLANE_DISTANCE = .5f;
        private readonly Selector _selector;
        private readonly TargetDetector _targetDetector;
        private DecisionSelector _decisionSelector;
        private readonly Transform _bulletSpawnPos;
        /// <summary>
        /// Horizontal reach used for the shot range check and as the length of the gizmo lines and
        /// hit-test lines cast from the bullet spawn point.
        /// </summary>
        private const float PISTOL_REACH = 16f;
        private const float MELEE_REACH_DISTANCE = 3f;

        private readonly Timer _refreshTargetTimer;

        public Brain(StateMachineMB stateMachine, Selector selector, BoxCollider2D meleeHitCollider, TargetDetector targetDetector)
        {
            _stateMachine   = stateMachine;
            _selector = selector;
            _targetDetector = targetDetector;

            // The bullet spawn point is looked up by child path once. Gizmos, shot range and line
            // casts all measure from it.
            _bulletSpawnPos = _stateMachine.transform.Find("States/Shot/BulletSpawnPos");

            // These keys match the state names that DecideWeights passes to PutWeight.
            _decisionSelector = new DecisionSelector()
                .AddKey("Wait")
                .AddKey("EvadeTarget")
                .AddKey("KeepDistance")
                .AddKey("FollowingTarget")
                .AddKey("PrepareAttack")
                .AddKey("PrepareShot")
                .Build();

            // Refresh timer built with 5 and stepped by frame delta. Once it reports completion,
            // OnDecisionNeeded abandons the target for SeekingTarget until OnEnemySelected resets
            // it.
            _refreshTargetTimer = new Timer(5);
        }

        public void OnEnemySelected(Selector targetSelector)
        {
            _target = targetSelector;
            _targetDetector.ConfigureTarget(targetSelector);

            OnDecisionNeeded("TargetSelected");

            _refreshTargetTimer.Reset();
        }

        public void Update()
        {
            // The cooldown advances before the early return, so time spent grabbed or hurt still
            // counts toward the next shot.
            _timeSinceLastShot += TimeService.DeltaTime;

            if (_target == null || _selector.IsGrabbed || _selector.IsHurtInAnyForm)
                return;

            // The refresh timer advances only while there is a target and the shooter is neither
            // grabbed nor hurt.
            _refreshTargetTimer.Step(Time.deltaTime);

            string currentState = _stateMachine.currentStateName;

            // Only moving and waiting states are interrupted here. A living target in melee reach
            // on the same plane sends the shooter straight to PrepareAttack, bypassing the
            // weighted decision.
            if (currentState == "FollowingTarget" || currentState == "KeepDistance" || currentState == "Wait")
            {
                if (_target.IsDead)
                {
                    SetState("SeekingTarget");
                }
                else if (SamePlane() && CanReachByMeleeAttack())
                {
                    SetState("PrepareAttack");
                }
            }
        }

        public void DrawGizmosSelected()
        {
            // Draws the same three parallel lines that IsTargetReachable casts, so the shot check
            // can be inspected in the editor.
            Gizmos.color = Color.blue;
            Vector3 rayStartPosition = _bulletSpawnPos.position;
            Vector3 rayEndPosition = rayStartPosition + new Vector3(PISTOL_REACH * _selector.FacingDir, 0);

            Vector3 yOffset = new Vector3(0, .5f);
            Gizmos.DrawLine(rayStartPosition, rayEndPosition);
            Gizmos.DrawLine(rayStartPosition - yOffset, rayEndPosition - yOffset);
            Gizmos.DrawLine(rayStartPosition + yOffset, rayEndPosition + yOffset);
        }

        public GameObject GetTarget()
        {
            return _target.Transform.gameObject;
        }

        public Selector GetSelectorTarget()
        {
            return _target;
        }

        public void OnShotDone()
        {
            _timeSinceLastShot = 0;
            OnDecisionNeeded("OnShotDone");
        }

        #region  DECISIONS
        /// <summary>
        /// Checks run in priority order: a missing, dead or stale target first, then hurt (no
        /// change), then path failure while keeping distance, then an off-screen position, and only
        /// then the weighted choice by distance. Example: with the target nearby, not cornered, a
        /// height gap of 0.2 and a horizontal gap of 2, the weights are evade 20 and melee 80.
        /// </summary>
        public void OnDecisionNeeded(string subject)
        {
            if (_target == null
                || _target.IsDead
                || _refreshTargetTimer.IsCompleted)
            {
                SetState("SeekingTarget");
                return;
            }

            if (_selector.IsHurtInAnyForm)
                return;

            if (subject == "DecisionTopic_PathNotAvailable" && _stateMachine.currentStateName == "KeepDistance")
            {
                SetState("EvadeTarget");
                return;
            }

            if (!DecisionHelper.InsideScreenBounds(_selector.Position))
            {
                SetState("Approach");
                return;
            }

            if (_targetDetector.isNearby)
            {
                if (Cornered())
                {
                    // When the target is nearby, being cornered overrides everything else and puts
                    // all weight on evading.
                    DecideWeights(evade: 100);
                }
                else if (SamePlane())
                {
                    if (CanReachByMeleeAttack())
                        DecideWeights(evade: 20, meleeAttack: 80);
                    else
                        DecideWeights(wait: 20, keepDistance: 50, followTarget: 30);
                }
                else
                {
                    DecideWeights(wait: 20, keepDistance: 50, followTarget: 30);
                }
            }
            else
            {
                if (SamePlane())
                {
                    // Shooting needs both the range and line check and the elapsed cooldown.
                    // Otherwise the shooter mostly follows the target.
                    if (CanReachByShot() && ShotIntervalPassed())
                        DecideWeights(keepDistance: 10, wait: 10, shot: 80);
                    else
                        DecideWeights(keepDistance: 20, followTarget: 80);
                }
                else
                {
                    DecideWeights(wait: 20, keepDistance: 30, followTarget: 50);
                }
            }
        }
        #endregion
        /// <summary>
        /// Any finished attack, successful or not, returns to KeepDistance.
        /// </summary>
        public void OnAttackFinished(string name, bool success)
        {
            SetState("KeepDistance");
           
        }
        public bool IsAttacking()
        {
            string stateName = _stateMachine.currentStateName;
            return stateName == "PrepareAttack" || stateName == "MeleeHit";
        }

        public void OnBeReleased()
        {
            _stateMachine.SetCurrentState("SeekingTarget");
        }

        public void OnBeHurt()
        {
            _stateMachine.SetCurrentState("SeekingTarget");
        }

        public void OnTimeInGroundFinished()
        {
            _stateMachine.SetCurrentState("GetUp");
        }

        /// <summary>
        /// Besides returning to SeekingTarget, this re-enables the hit receiver so the shooter can
        /// be hit again after getting up.
        /// </summary>
        public void OnGetUp()
        {
            _stateMachine.SetCurrentState("SeekingTarget");
            _selector.HitReceiver.Enable();
        }

        private bool ShotIntervalPassed()
        {
            return _timeSinceLastShot >= TIME_TO_WAIT_UNTIL_NEW_SHOT;
        }

        /// <summary>
        /// Only the horizontal axis is checked, and being within 4 units of either screen edge
        /// counts. Example: with the left edge at 0, x 3.5 is cornered and x 4.5 is not.
        /// </summary>
        private bool Cornered()
        {
            Game.Combat.Common.Bounds screenBounds = ScreenBounds.Get(true);
            Vector3 selfPosition = _selector.Transform.position;

            return selfPosition.x <= screenBounds.left + 4 ||
                   selfPosition.x >= screenBounds.right - 4;
        }

        private bool IsInsideScreenBounds()
        {
            return ScreenBounds.Get(true).Contains(_selector.Transform.position);
        }

        /// <summary>
        /// Range is measured horizontally from the bullet spawn point, not the body, and at least
        /// one cast line must also reach the target.
        /// </summary>
        private bool CanReachByShot()
        {
            Vector3 targetPosition = _target.Transform.position;
            Vector3 bulletSpawnPosition = _bulletSpawnPos.position;

            return Mathf.Abs(targetPosition.x - bulletSpawnPosition.x) <= PISTOL_REACH && IsTargetReachable();
        }

        /// <summary>
        /// Only the horizontal gap is checked here. Callers pair this with SamePlane for the
        /// vertical condition.
        /// </summary>
        private bool CanReachByMeleeAttack()
        {
            Vector3 targetPosition = _target.Transform.position;
            Vector3 selfPosition = _selector.Transform.position;
            return Mathf.Abs(targetPosition.x - selfPosition.x) <= MELEE_REACH_DISTANCE;
        }

        private bool SamePlane()
        {
            Vector3 targetPosition = _target.Transform.position;
            Vector3 selfPosition = _selector.Transform.position;
            return Mathf.Abs(targetPosition.y - selfPosition.y) < SAME_PLANE_DISTANCE;
        }

        /// <summary>
        /// Omitted arguments give a state zero weight. Every caller in this class passes weights
        /// that sum to 100, and Decide's result becomes the next state.
        /// </summary>
        private void DecideWeights(
                int wait        = 0,
                int evade       = 0,
                int keepDistance= 0,
                int followTarget= 0,
                int meleeAttack = 0,
                int shot        = 0)
        {
            string newState =
                _decisionSelector.Clear()
                    .PutWeight("KeepDistance", keepDistance)
                    .PutWeight("Wait", wait)
                    .PutWeight("EvadeTarget", evade)
                    .PutWeight("FollowingTarget", followTarget)
                    .PutWeight("PrepareAttack", meleeAttack)
                    .PutWeight("PrepareShot", shot)
                    .Decide();

            SetState(newState);

        }

        /// <summary>
        /// Attack states first turn the shooter toward the target, so the attack starts facing it.
        /// </summary>
        private void SetState(string newState)
        {
            if (newState == "PrepareAttack" || newState == "PrepareShot")
            {
                _selector.FaceTo(_target.Transform);
            }
            _stateMachine.SetCurrentState(newState, DataBundle.Create(), true);
        }

        /// <summary>
        /// Casts three horizontal lines along the current facing direction: one at spawn height and
        /// one 0.5 above and 0.5 below it. One hit is enough. A target behind the shooter is not
        /// found, because the lines only extend forward.
        /// </summary>
        private bool IsTargetReachable()
        {
            Vector3 bullletLineCastStartPos = _bulletSpawnPos.position;
            Vector3 bullletLineCastLinecastEndPos = bullletLineCastStartPos + new Vector3(PISTOL_REACH * _selector.FacingDir, 0);

            Vector3 yOffset = new Vector3(0, .5f);

            return
                TargetCanBeReachedByABullet(bullletLineCastStartPos, bullletLineCastLinecastEndPos)
                ||
                TargetCanBeReachedByABullet(bullletLineCastStartPos - yOffset, bullletLineCastLinecastEndPos - yOffset)
                ||
                TargetCanBeReachedByABullet(bullletLineCastStartPos + yOffset, bullletLineCastLinecastEndPos + yOffset);
        }

        /// <summary>
        /// Linecast reports the first hurtbox collider on the line, so another character's hurtbox
        /// in front of the target makes this line fail.
        /// </summary>
        private bool TargetCanBeReachedByABullet(Vector3 startPosition, Vector3 destPosition)
        {
            RaycastHit2D raycastHit2D = Physics2D.Linecast(startPosition, destPosition, CombatLayers.HURTBOX_MASK);

            if (!raycastHit2D)
                return false;

            HitReceiver hitReceiver = raycastHit2D.collider.GetComponent<HitReceiver>();

            if (hitReceiver == null)
                return false;
            return hitReceiver.Selector == _target;
        }
    }
}
