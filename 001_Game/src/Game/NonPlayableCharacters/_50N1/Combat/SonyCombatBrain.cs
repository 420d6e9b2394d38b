/*
 * Chooses the 50N1 NPC's combat states from events the combat FSM reports: target selected, attack
 * finished, hurt, got up, released. Most choices put weights for each candidate state on a
 * DecisionSelector and switch to the state its Decide returns. A dead or missing target, or a
 * target selected more than 5 seconds ago, sends it back to SeekingTarget. While chasing, roaming
 * or moving around, Update interrupts with a melee choice when the target is close on the same
 * plane. Every switch goes through SetState, which re-enables the hit receiver.
 */
using UnityEngine;
using ElreZo.StateMachine;
using AK.Wwise;
using Game.Combat;
using Game.Combat.Common;
using Game.Common.Helpers;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;

namespace Game.NonPlayableCharacters._50N1.Combat
{
    public class SonyCombatBrain : INpcCombatBrain
    {
        private readonly StateMachineMB _fsm;
        private Selector _target;
        /// <summary>
        /// One selector is reused for every decision and cleared before new weights are put.
        /// </summary>
        private DecisionSelector _decisionSelector;

        private readonly Selector _selector;

        /// <summary>
        /// Topic that Update passes when the short detector sees the target; it leads to a choice
        /// between punches and a kick only.
        /// </summary>
        private const string NEAR_DECISION_TOPIC = "NEAR";

        private readonly global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector _normalDetector;
        private readonly global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector _shortDetector;
        /// <summary>
        /// Time.time when the current target was selected, used for the 5-second limit on
        /// decisions.
        /// </summary>
        private float _selectedEnemyAt;
        /// <summary>
        /// Reset on target selection and stepped by Update with frame time. Once it completes, the
        /// next decision goes to SeekingTarget.
        /// </summary>
        private readonly Timer _refreshTargetTimer;

        public static class States
        {
            public const string IDLE = "Idle";
            public const string GRABBED = "Grabbed";
            public const string THROWN = "Thrown";
            public const string HURT = "Hurt";
            public const string FALL_DOWN = "FallDown";
            public const string FOLLOWING_TARGET = "FollowingTarget";
            public const string KEEP_DISTANCE = "KeepDistance";
            public const string APPROACHING_TARGET = "ApproachingTarget";
            public const string DEAD = "Dead";
            public const string GET_UP = "GetUp";
            public const string LONG_GET_UP = "LongGetUp";
            public const string IN_GROUND = "InGround";
            public const string APPROACH_SCREEN_CENTER = "ApproachScreenCenter";
            public const string SEEKING_TARGET = "SeekingTarget";
            public const string WAIT = "Wait";
            public const string CHASE = "Chase";
            public const string ROAM = "Roam";
            public const string MOVE_AROUND = "MoveAround";
            public const string MOVE_BACK = "MoveBack";
            public const string JUMP_TO_CHASE = "JumpToChase";
            public const string COMBO_PUNCHES = "ComboPunches";
            /// <summary>
            /// The values differ from the names: CHARGE_ATTACK is "PrepareCharge" and
            /// PERFORM_CHARGE is "ChargePunch".
            /// </summary>
            public const string CHARGE_ATTACK = "PrepareCharge";
            public const string PERFORM_CHARGE = "ChargePunch";
            public const string KICK = "Kick";
        }

        public SonyCombatBrain(StateMachineMB fsm, Selector selector, global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector targetDetector,
            global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector shortDetector)
        {
            _fsm = fsm;
            _normalDetector = targetDetector;
            _shortDetector = shortDetector;
            _selector = selector;
            // PERFORM_CHARGE is not a key here; it is only reached through direct SetState calls.
            _decisionSelector = new DecisionSelector()
                .AddKey(States.SEEKING_TARGET)
                .AddKey(States.WAIT)
                .AddKey(States.CHASE)
                .AddKey(States.MOVE_AROUND)
                .AddKey(States.ROAM)
                .AddKey(States.MOVE_BACK)
                .AddKey(States.COMBO_PUNCHES)
                .AddKey(States.CHARGE_ATTACK)
                .AddKey(States.KICK)
                .AddKey(States.JUMP_TO_CHASE)
                .Build();
            _refreshTargetTimer = new Timer(5);
        }

        /// <summary>
        /// Selecting a target points both detectors at it, restarts both 5-second clocks and
        /// decides right away.
        /// </summary>
        public void OnEnemySelected(Selector targetSelector)
        {
            _target = targetSelector;
            _normalDetector.ConfigureTarget(_target);
            _shortDetector.ConfigureTarget(_target);
            _selectedEnemyAt = Time.time;
            _refreshTargetTimer.Reset();
            OnDecisionNeeded();
        }

        public void Update()
        {
            if (_target == null)
            {
                return;
            }

            _refreshTargetTimer.Step(Time.deltaTime);

            // Only Chase, Roam and MoveAround are interrupted; attacks and other states run until
            // they report back.
            if (_fsm.currentStateName != States.CHASE &&
                _fsm.currentStateName != States.ROAM &&
                _fsm.currentStateName != States.MOVE_AROUND &&
                _fsm.currentStateName != States.MOVE_AROUND)
            {
                return;
            }

            // The near decision picks ComboPunches or Kick, or SeekingTarget if the target is gone
            // or stale. None of these is in the list above, so the next frame returns early
            // instead of deciding again.
            if (SamePlane() && _shortDetector.isNearby)
            {
                OnDecisionNeeded(NEAR_DECISION_TOPIC);
            }
        }

        public void DrawGizmosSelected()
        {
            if (_target == null)
            {
                return;
            }

            Gizmos.color = Color.green;
            Gizmos.DrawLine(_selector.Position, _target.Position);
        }

        public GameObject GetTarget()
        {
            return _target?.gameObject;
        }

        public void OnBeHurt()
        {
            SetState(States.SEEKING_TARGET);
        }

        /// <summary>
        /// "GetUp" is the value of States.GET_UP.
        /// </summary>
        public void OnTimeInGroundFinished()
        {
            SetState("GetUp");
        }

        public void OnGetUp()
        {
            SetState(States.SEEKING_TARGET);
        }

        public void OnBeReleased()
        {
            // "ComboPunches" is the value of States.COMBO_PUNCHES.
            SetState("ComboPunches");
        }

        /// <summary>
        /// Clearing the target makes Update and DrawGizmosSelected do nothing until a new target is
        /// selected.
        /// </summary>
        public void OnStopCombat()
        {
            _target = null;
            _normalDetector.ConfigureTarget(null);
            _shortDetector.ConfigureTarget(null);
        }

        /// <summary>
        /// The checks run in this order: missing, dead or timed-out target goes to SeekingTarget;
        /// "PreparedForCharge" goes to ChargePunch; the near topic picks punches or kick;
        /// "JumpToChaseFinished" picks an attack; more than 5 s since selection goes to
        /// SeekingTarget; otherwise a movement choice is made.
        /// </summary>
        public void OnDecisionNeeded(string subject = null)
        {
            if (_target == null || _target.IsDead || _refreshTargetTimer.IsCompleted)
            {
                SetState(States.SEEKING_TARGET);
                return;
            }

            if (subject == "PreparedForCharge")
            {
                SetState(States.PERFORM_CHARGE);
                return;
            }

            if (subject == NEAR_DECISION_TOPIC)
            {
                DecideWeights(comboPunches: 50, kickAttack: 50);
                return;
            }

            var samePlane = SamePlane();
            var normalDetected = _normalDetector.isNearby;
            var shortDetected = _shortDetector.isNearby;

            if (subject == "JumpToChaseFinished")
            {
                // Example: with the target in short range, the weights are punches 200, charge 0,
                // kick 75. With it only in normal range, they are punches 100, charge 50, kick 75.
                DecideWeights(comboPunches: shortDetected ? 200 : 100, chargeAttack: normalDetected && !shortDetected ? 50 : 0, kickAttack: 75);
                return;
            }

            if (Time.time - _selectedEnemyAt > 5)
            {
                SetState(States.SEEKING_TARGET);
                return;
            }

            // Example: target in normal range, on the same plane and inside the scene limits at
            // the NPC's position gives wait 20, chase 300, moveAround 150, roam 40, jumpToChase
            // 100, charge 150. With no detection, only wait 20, chase 300 and roam 20 remain.
            DecideWeights(
                wait: 20,
                chase: 300,
                moveAround: normalDetected ? 150 : 0,
                roam: _normalDetector.isNearby ? 40 : 20,
                jumpToChase: normalDetected && SceneLimits.Get(_selector.Position).Contains(_target.Position) ? 100 : 0,
                chargeAttack: !samePlane || !_normalDetector.isNearby ? 0 : 150);
        }

        private bool SamePlane()
        {
            // Positions count as the same plane within a tolerance of 1 unit.
            return DecisionHelper.SamePlane(_selector.Position, _target.Position, 1f);
        }

        public void OnAttackFinished(string name, bool success)
        {
            if (_target == null || _target.IsDead)
            {
                OnDecisionNeeded();
                return;
            }

            // A successful ComboPunches, or a successful Kick on an airborne target, goes straight
            // to ChargePunch without weighting. Every other outcome asks for a new decision.
            if (success)
            {
                if (name == States.COMBO_PUNCHES ||
                    (name == States.KICK && _target.IsInAir))
                {
                    SetState("ChargePunch");
                    return;
                }

                OnDecisionNeeded();
                return;
            }

            OnDecisionNeeded();
        }

        public bool IsAttacking()
        {
            return false;
        }

        /// <summary>
        /// All weights default to 0. Clear runs first so weights from the previous decision do not
        /// carry over. An empty name from Decide falls back to SeekingTarget.
        /// </summary>
        private void DecideWeights(int seekingTarget = 0, int wait = 0, int chase = 0, int moveAround = 0, int roam = 0,
            int moveBack = 0, int jumpToChase = 0, int comboPunches = 0, int chargeAttack = 0, int kickAttack = 0)
        {
            _decisionSelector.Clear();
            string state = _decisionSelector
                .PutWeight(States.SEEKING_TARGET, seekingTarget)
                .PutWeight(States.WAIT, wait)
                .PutWeight(States.CHASE, chase)
                .PutWeight(States.MOVE_AROUND, moveAround)
                .PutWeight(States.ROAM, roam)
                .PutWeight(States.MOVE_BACK, moveBack)
                .PutWeight(States.CHARGE_ATTACK, chargeAttack)
                .PutWeight(States.COMBO_PUNCHES, comboPunches)
                .PutWeight(States.CHARGE_ATTACK, chargeAttack)
                .PutWeight(States.KICK, kickAttack)
                .PutWeight(States.JUMP_TO_CHASE, jumpToChase)
                .Decide();

            if (state == string.Empty)
            {
                state = States.SEEKING_TARGET;
            }

            SetState(state);
        }

        private void SetState(string stateName)
        {
            DataBundle bundle = DataBundle.Create();

            // Only JumpToChase gets data: its landing position. Other states receive an empty
            // bundle.
            if (stateName == States.JUMP_TO_CHASE)
            {
                bundle.PutVector3(GetJumpToChasePosition());
            }

            // Every state switch re-enables the NPC's hit receiver.
            _selector.HitReceiver.Enable();

            _fsm.SetCurrentState(stateName, bundle);
        }

        /// <summary>
        /// Returns a point two units from the target along relativeFacingDir. For example, a
        /// direction of -1 with the target at x = 5 gives x = 3.
        /// </summary>
        private Vector3 GetJumpToChasePosition()
        {
            var targetPosition = _target.Position;
            var relativeFacingDir = Facing.GetRelativeFacingDir(_selector.Position, targetPosition);
            targetPosition.x += 2 * relativeFacingDir;
            return targetPosition;
        }
    }
}
