/*
 * Chooses the wrestler NPC's next combat state by name and pushes it into a StateMachineMB. Combat
 * events such as enemy selection, attack end, getting up and release all lead to OnDecisionNeeded.
 * It checks the target, screen position, detector ranges, plane alignment and reach, then either
 * sets a state directly or hands weights to a DecisionSelector through DecideWeights. Update also
 * watches the free-movement states every frame and forces an attack once the target lines up. The
 * target is shared by all these paths and changes only in OnEnemySelected.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Common.Helpers;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Wrestler.Scripts
{
    public class Brain : INpcCombatBrain
    {
        /// <summary>
        /// State names passed to the state machine; the DecisionSelector keys registered in the
        /// constructor are the same strings.
        /// </summary>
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
            public const string ATTACK = "PunchAttack";
            public const string WAIT = "Wait";
            public const string APPROACH = "Approach";
            public const string CHASE = "Chase";
            public const string ROAM = "Roam";
            public const string MOVE_AROUND = "MoveAround";
            public const string JUMP_ATTACK = "JumpAttack";
            public const string MOVE_BACK = "MoveBack";
        }

        private readonly StateMachineMB _stateMachineMb;
        private readonly Selector _actorSelector;
        private Selector _target;
        private readonly TargetDetector _targetDetector;
        private readonly TargetDetector _jumpAttackTargetDetector;

        /// <summary>
        /// Horizontal distance within which CanReach counts the target as attackable, used by
        /// Update's forced attack and by the same-plane branch of OnDecisionNeeded.
        /// </summary>
        private const float HORIZONTAL_REACH_DISTANCE_FOR_ATTACK = 3f;
        private const string NEAR_DECISION_TOPIC = "NEAR";
        /// <summary>
        /// Tolerance handed to DecisionHelper.SamePlane when testing whether actor and target line
        /// up.
        /// </summary>
        private const float SAME_PLANE_DISTANCE = 0.5f;

        private DecisionSelector _decisionSelector;
        private readonly Timer _refreshTargetTimer;

        public Brain(StateMachineMB stateMachineMb,
            TargetDetector detector,
            TargetDetector jumpAttackTargetDetector,
            Selector actorSelector)
        {
            _stateMachineMb = stateMachineMb;
            _targetDetector = detector;
            _jumpAttackTargetDetector = jumpAttackTargetDetector;
            _actorSelector = actorSelector;
            // These keys equal the States constants that DecideWeights later puts weights on.
            _decisionSelector = new DecisionSelector()
                .AddKey("PunchAttack")
                .AddKey("Approach")
                .AddKey("Wait")
                .AddKey("Chase")
                .AddKey("MoveAround")
                .AddKey("Roam")
                .AddKey("JumpAttack")
                .AddKey("MoveBack")
                .Build();
            // Caps how long one target is kept: OnEnemySelected resets it and Update steps it by
            // frame time. Once it completes, every decision falls to SeekingTarget until a new
            // enemy is selected.
            _refreshTargetTimer = new Timer(5);
        }

        /// <summary>
        /// Both detectors must point at the new target before OnDecisionNeeded reads their isNearby
        /// flags.
        /// </summary>
        public void OnEnemySelected(Selector targetSelector)
        {
            _target = targetSelector;
            _targetDetector.ConfigureTarget(targetSelector);
            _jumpAttackTargetDetector.ConfigureTarget(targetSelector);
            _refreshTargetTimer.Reset();
            OnDecisionNeeded();
        }

        public void Update()
        {
            // Nothing to track before the first OnEnemySelected, and the refresh timer does not
            // run without a target.
            if (_target == null) return;
            _refreshTargetTimer.Step(Time.deltaTime);
            var currentState = _stateMachineMb.currentStateName;
            // Other states are left alone here; they return to decision-making through callbacks
            // such as OnAttackFinished or OnGetUp.
            if (currentState != "Chase" && currentState != "Roam" && currentState != "MoveAround") return;
            // Checked every frame while moving, so the attack starts on the first frame the target
            // lines up within reach. OnDecisionNeeded still sends the NPC to SeekingTarget if the
            // target is dead or the timer has run out.
            if (SamePlane() && CanReach())
            {
                OnDecisionNeeded(NEAR_DECISION_TOPIC);
            }
        }

        public void DrawGizmosSelected()
        {
        }

        public GameObject GetTarget()
        {
            // Null when no enemy has been selected yet.
            return _target?.Transform.gameObject;
        }

        public Selector GetTargetSelector()
        {
            return _target;
        }

        public void OnBeHurt()
        {
            // Bypasses OnDecisionNeeded and its weights, so being hurt always leads to MoveBack.
            SetState(States.MOVE_BACK);
        }

        public void OnTimeInGroundFinished()
        {
            // Sets the state without a DataBundle, unlike SetState; OnGetUp asks for the next
            // decision afterwards.
            _stateMachineMb.SetCurrentState("GetUp");
        }

        public void OnGetUp()
        {
            OnDecisionNeeded();
        }

        public void OnBeReleased()
        {
            OnDecisionNeeded();
        }

        public void OnAttackFinished(string name, bool success)
        {
            OnDecisionNeeded();
        }

        /// <summary>
        /// Checks run in priority order. A missing, dead or stale target wins over everything, then
        /// the NEAR shortcut from Update, then getting back on screen, and only then the weighted
        /// choices.
        /// </summary>
        public void OnDecisionNeeded(string subject = null)
        {
            if (_target == null || _target.IsDead || _refreshTargetTimer.IsCompleted)
            {
                SetState("SeekingTarget");
                return;
            }

            if (subject == NEAR_DECISION_TOPIC)
            {
                SetState(States.ATTACK);
                return;
            }

            // An off-screen NPC always approaches first, whatever the detectors report.
            var isInsideScreenBounds = _actorSelector.Position.InsideScreenBounds();
            if (!isInsideScreenBounds)
            {
                SetState("Approach");
                return;
            }

            var maxNpcAttackingLimit = DecisionHelper.MaxNumbersOfAttackersAround(_actorSelector, _target.Transform.position);
            // False whenever too many attackers already surround the target, even if the straight
            // path is clear.
            var hasStraightLineAccessToTarget =
                DecisionHelper.CanTargetBeReachedInStraightLine(_actorSelector, _target) && !maxNpcAttackingLimit;

            // The target is inside the jump-attack detector's range but outside the close
            // detector's.
            if (_jumpAttackTargetDetector.isNearby && !_targetDetector.isNearby)
            {
                if (hasStraightLineAccessToTarget)
                {
                    // Wait 10, chase 20, move-around 10, jump attack 50: jump attack carries the
                    // largest weight.
                    DecideWeights(0, 0, 0, 10, 20, 0, 10, 50, 0);
                }
                else
                {
                    DecideWhenBetweenTargetDetectorsButNotAbleToAttack();
                }
            }
            else
            {
                if (_targetDetector.isNearby)
                {
                    var targetReachable = CanReach();
                    if (SamePlane())
                    {
                        if (targetReachable)
                        {
                            // Aligned and in reach, so attack is the only nonzero weight.
                            DecideWeights(100, 0);
                        }
                        else
                        {
                            // Same plane but too far: wait 30, chase 50, move-around 20.
                            DecideWeights(0, 0, 0, 30, 50, 0, 20);
                        }
                    }
                    else
                    {
                        if (hasStraightLineAccessToTarget)
                        {
                            // Off-plane with a clear path: wait 20, chase 45, move-around 30, move
                            // back 5.
                            DecideWeights(0, 0, 0, 20, 45, 0, 30, 0, 5);
                        }
                        else
                        {
                            // Off-plane and blocked or crowded: chase gives way to roam 15,
                            // alongside wait 40, move-around 40 and move back 5.
                            DecideWeights(0, 0, 0, 40, 0, 15, 40, 0, 5);
                        }
                    }
                }
                else
                {
                    DecideWhenAwayFromAllTargetDetectors();
                }
            }
        }

        public bool IsAttacking()
        {
            // Reads the actor's combat state machine, not the _stateMachineMb this class drives.
            var currentState = _actorSelector.CombatStateMachine.currentStateName;
            return currentState == States.ATTACK || currentState == States.JUMP_ATTACK;
        }

        private void DecideWhenBetweenTargetDetectorsButNotAbleToAttack()
        {
            if (_stateMachineMb.currentStateName == States.WAIT)
            {
                // Coming from Wait shifts five points from approach to move-around. Here approach
                // is 40 and move-around 40, against 45 and 35 otherwise, with roam 15 and move
                // back 5 in both cases.
                DecideWeights(0, 0, 40, 0, 0, 15, 40, 0, 5);
            }
            else
            {
                DecideWeights(0, 0, 45, 0, 0, 15, 35, 0, 5);
            }
        }

        private void DecideWhenAwayFromAllTargetDetectors()
        {
            // Outside both detectors: approach 70, wait 20, move-around 10.
            DecideWeights(0, 0, 70, 20, 0, 0, 10, 0);
        }

        /// <summary>
        /// Parameters are positional in this order, so a call like (0, 0, 0, 10, 20) means wait 10
        /// and chase 20; omitted trailing values are zero.
        /// </summary>
        private void DecideWeights(int attack = 0, int charge = 0, int approach = 0, int wait = 0, int chase = 0,
            int roam = 0, int moveAround = 0, int jumpAttack = 0, int moveBack = 0)
        {
            // Clearing first keeps the previous decision's weights out of this one.
            _decisionSelector.Clear();

            var selectedState = _decisionSelector.PutWeight(States.ATTACK, attack)
                .PutWeight(States.APPROACH, approach)
                .PutWeight(States.WAIT, wait)
                .PutWeight(States.CHASE, chase)
                .PutWeight(States.MOVE_AROUND, moveAround)
                .PutWeight(States.ROAM, roam)
                .PutWeight(States.JUMP_ATTACK, jumpAttack)
                .PutWeight(States.MOVE_BACK, moveBack)
                .Decide();

            SetState(selectedState);
        }

        private bool CanReach(float reachDistance = HORIZONTAL_REACH_DISTANCE_FOR_ATTACK)
        {
            return DecisionHelper.CanReach(_actorSelector.Position, _target.Position, reachDistance);
        }

        private bool SamePlane()
        {
            return DecisionHelper.SamePlane(_actorSelector.Position, _target.Position, SAME_PLANE_DISTANCE);
        }

        private void SetState(string stateName)
        {
            // Each transition gets a freshly created DataBundle.
            _stateMachineMb.SetCurrentState(stateName, DataBundle.Create());
        }
    }
}
