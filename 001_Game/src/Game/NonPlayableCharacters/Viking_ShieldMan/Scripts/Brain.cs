/*
 * Picks the shield-carrying Viking's combat states by setting named states on the state machine it
 * is given. OnDecisionNeeded is the central point: target selection, being hurt, getting up and
 * finished attacks all lead into it. It then either seeks a new target, approaches from off
 * screen, or draws a weighted pick among movement and attack states. Update runs each frame beside
 * it, forcing a melee attack once the target has stayed in reach for over one time unit. It also
 * keeps the character turned toward the target while it moves or winds up a swing.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Entities.Services.Time;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.States;
using Game.Common;
using Game.Common.Helpers;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Viking_ShieldMan.Scripts
{
    public class Brain : INpcCombatBrain
    {
        private readonly StateMachineMB _stateMachineMb;
        private readonly TargetDetector _targetDetector;
        private readonly Selector _selector;
        /// <summary>
        /// The key it returns goes straight to SetState, so these keys double as state names and
        /// must match states in the machine.
        /// </summary>
        private DecisionSelector _decisionSelector;
        private Selector _target;
        private readonly BoxCollider2D _meleeHitDetector;
        /// <summary>
        /// Time the target has stayed continuously inside melee reach; it drops back to zero on the
        /// first frame reach is lost.
        /// </summary>
        private float _timeTargetCanBeAttackedWithMelee;
        /// <summary>
        /// Stepped every frame while a target exists and reset on each target selection; once it
        /// completes, the next decision returns to SeekingTarget, so the target is re-picked
        /// periodically.
        /// </summary>
        private readonly Timer _refreshTargetTimer;

        public Brain(StateMachineMB stateMachineMb, BoxCollider2D meleeColliderDetector, TargetDetector targetDetector,
            Selector selector)
        {
            _stateMachineMb = stateMachineMb;
            _targetDetector = targetDetector;
            _selector = selector;
            _meleeHitDetector = meleeColliderDetector;
            _targetDetector.onNearbyChanged += OnTargetDetectorStateChanged;
            _decisionSelector = new DecisionSelector()
                .AddKey("Wait")
                .AddKey("Approach")
                .AddKey("Chase")
                .AddKey("Roam")
                .AddKey("MoveAround")
                .AddKey("MeleeAttack")
                .Build();
            _refreshTargetTimer = new Timer(5);
        }

        public void OnEnemySelected(Selector target)
        {
            _target = target;
            _targetDetector.ConfigureTarget(_target);
            _refreshTargetTimer.Reset();
            OnDecisionNeeded("TargetSelected");
        }

        public void Update()
        {
            // Without a target there is nothing to time or face, and CanReachWithMeleeAttack would
            // read a null target.
            if (_target == null)
                return;

            _refreshTargetTimer.Step(Time.deltaTime);
            if (CanReachWithMeleeAttack())
                _timeTargetCanBeAttackedWithMelee += TimeService.DeltaTime;
            else
                _timeTargetCanBeAttackedWithMelee = 0.0f;

            // Only movement states are interrupted, so hurt, get-up and attack states run on; the
            // counter keeps growing meanwhile, so the switch happens on the first movement frame
            // after the threshold.
            if (_timeTargetCanBeAttackedWithMelee > 1f && IsInMovementState())
                SetState("MeleeAttack");

            // Facing is kept through the anticipation part of MeleeAttack so the swing lines up,
            // but stops once the attack moves past it.
            if (IsInMovementState() || IsPreparingMeleeAttack())
                _selector.FaceTo(_target.Transform);
        }

        private void OnTargetDetectorStateChanged(bool before, bool current)
        {
            var itGotCloser = !before && current;
            if (itGotCloser && IsInMovementState())
                return;
        }

        public void OnBeHurt() => OnDecisionNeeded(string.Empty);

        public void OnTimeInGroundFinished() => SetState("GetUp");

        public void OnGetUp() => OnDecisionNeeded(string.Empty);

        /// <summary>
        /// Coming out of a grab, the character strikes back at once instead of running a decision.
        /// </summary>
        public void OnBeReleased() => SetState("MeleeAttack");

        /// <summary>
        /// Order matters: a missing, dead or stale target wins over everything, an off-screen
        /// character approaches before proximity is checked, and only then does the detector choose
        /// the close or far weights.
        /// </summary>
        public void OnDecisionNeeded(string subject)
        {
            if (_target == null || _target.IsDead || _refreshTargetTimer.IsCompleted)
                SetState("SeekingTarget");
            else if (!_selector.Position.InsideScreenBounds())
                SetState("Approach");
            else if (_targetDetector.isNearby)
                DecideWhenClose();
            else
                DecideWhenFar();
        }


        public void OnAttackFinished(string name, bool success)
        {
            OnDecisionNeeded("X");
        }

        public bool IsAttacking() => false;

        public void DrawGizmosSelected()
        {
        }

        public GameObject GetTarget() => _target?.Transform.gameObject;

        private void DecideWhenClose()
        {
            // Example: aligned and in reach gives MeleeAttack 100 with every other weight 0.
            if (SamePlane() && CanReachWithMeleeAttack())
            {
                DecideWeights(100);
                return;
            }

            // Positional weights: chase 95 and wait 5, so a close but unaligned character mostly
            // keeps chasing.
            DecideWeights(0, 95, 0, 5);
        }

        private void DecideWhenFar()
        {
            if (InsideScreen())
            {
                // Chase 40, wait 10, approach 50.
                DecideWeights(0, 40, 0, 10, 50);
                return;
            }

            // Outside the screen bounds: chase 65, approach 35, no waiting.
            DecideWeights(0, 65, 0, 0, 35);
        }

        private bool InsideScreen() => ScreenBounds.Get().Contains(_selector.Position);

        /// <summary>
        /// Needs both the target's position inside the melee collider's world bounds and Y
        /// alignment of the two transforms; callers must have a target.
        /// </summary>
        private bool CanReachWithMeleeAttack()
        {
            return _meleeHitDetector.bounds.Contains(_target.Position) &&
                   _selector.Transform.AreYAligned(_target.Transform);
        }

        private bool SamePlane() =>
            _target != null && DecisionHelper.SamePlane(_selector.Position, _target.Position);

        /// <summary>
        /// Only states listed here can be interrupted by the melee timer in Update and keep facing
        /// the target, so a new movement state must be added here.
        /// </summary>
        private bool IsInMovementState() => _stateMachineMb.currentStateName == "Wait" ||
                                            _stateMachineMb.currentStateName == "Chase" ||
                                            _stateMachineMb.currentStateName == "MoveAround" ||
                                            _stateMachineMb.currentStateName == "Approach"||
                                              _stateMachineMb.currentStateName == "Roam";

        private bool IsInAttackState() => _stateMachineMb.currentStateName == "MeleeAttack";

        private bool IsPreparingMeleeAttack()
        {
            // Reads the MeleeAttack state's own nested state machine to find its current
            // sub-state.
            var attackingState = _stateMachineMb.GetState<Attacking>("MeleeAttack");
            return IsInAttackState() && attackingState.currentStateName == "Anticipation";
        }
        
        /// <summary>
        /// Arguments are positional in the order melee, chase, roam, wait, approach, moveAround,
        /// which differs from both the key order and the PutWeight order; omitted ones are zero,
        /// and Clear runs first to drop the previous call's weights.
        /// </summary>
        private void DecideWeights(int meleeAttack = 0, 
                int chase = 0, 
                int roam = 0, 
                int wait = 0,
                int approach = 0, 
                int moveAround = 0)
        {
            _decisionSelector.Clear();
            var decision =
                _decisionSelector.PutWeight("Approach", approach)
                    .PutWeight("Chase", chase)
                    .PutWeight("Roam", roam)
                    .PutWeight("Wait", wait)
                    .PutWeight("MoveAround", moveAround)
                    .PutWeight("MeleeAttack", meleeAttack)
                    .Decide();
            SetState(decision);
        }

        private void SetState(string newState)
        {
            _stateMachineMb.SetCurrentState(newState);
        }
    }
}
