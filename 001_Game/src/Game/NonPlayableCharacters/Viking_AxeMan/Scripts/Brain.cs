/*
 * Decision logic for the axe-wielding NPC, driven by its combat state machine. Every callback that
 * ends an action leads to OnDecisionNeeded. That method falls back to target seeking, flees
 * off-screen or cornered positions, or puts weights on named states and lets DecisionSelector pick
 * one. Update keeps two clocks: time since the last throw was chosen, and how long the target has
 * stayed in melee reach. The second forces a melee attack after one second. Every state name here
 * must match a state in the machine.
 */
using System;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;
using Game.Common;
using Game.Common.Helpers;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.NonPlayableCharacters.Viking_AxeMan.Scripts.Axe;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Viking_AxeMan.Scripts
{
    public class Brain : INpcCombatBrain
    {
        private readonly StateMachineMB _stateMachineMb;
        private readonly TargetDetector _targetDetector;
        private readonly Selector _selector;
        private DecisionSelector _decisionSelector;
        private Selector _target;
        private readonly Axe.Axe _axe;
        private readonly BoxCollider2D _axeMeleeCollider;
        /// <summary>
        /// Starts at zero, so the first throw needs 3 s of Update with a target selected.
        /// </summary>
        private float _timeSinceAxeThrown;
        private float _timeTargetCanBeAttackedWithMelee;
        /// <summary>
        /// Stepped with the frame delta, so after 5 s without a new target the next decision goes
        /// back to seeking.
        /// </summary>
        private readonly Timer _refreshTargetTimer;

        public Brain(StateMachineMB stateMachineMb, Axe.Axe axe, TargetDetector targetDetector, BoxCollider2D axeHitBoxChecker,
            Selector selector)
        {
            _stateMachineMb = stateMachineMb;
            _axe = axe;
            _targetDetector = targetDetector;
            _selector = selector;
            _axeMeleeCollider = axeHitBoxChecker;

            _targetDetector.onNearbyChanged += OnTargetDetectorStateChanged;

            _decisionSelector = new DecisionSelector()
                .AddKey("Wait")
                .AddKey("MeleeAxeAttack")
                .AddKey("ThrowAxeAttack")
                .AddKey("Approach")
                .AddKey("Chase")
                .AddKey("MoveAway")
                .AddKey("Roam")
                .AddKey("MoveAround")
                .AddKey("Overpass")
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
            // Without a target, neither clock advances.
            if (_target == null)
                return;
            
            _refreshTargetTimer.Step(Entities.Services.Time.TimeService.DeltaTime);

            _timeSinceAxeThrown += Entities.Services.Time.TimeService.DeltaTime;

            // Reach must hold on every frame; a single frame out of reach resets the count to
            // zero.
            if (CanReachWithMeleeAttack())
                _timeTargetCanBeAttackedWithMelee += Entities.Services.Time.TimeService.DeltaTime;
            else
                _timeTargetCanBeAttackedWithMelee = 0;


            // Bypasses the weights. The counter is not reset here, so if the target is still in
            // reach when a movement state resumes, melee is chosen again on the next Update.
            if (_timeTargetCanBeAttackedWithMelee > 1 && IsInMovementState())
                SetState("MeleeAxeAttack");
        }

        private void OnTargetDetectorStateChanged(bool before, bool current)
        {
            // Reacts only to the far-to-near change, and only while moving, so an attack in
            // progress is not interrupted.
            if (!before && current && IsInMovementState())
                OnDecisionNeeded("TargetNowIsNear");
        }

        public void OnBeHurt()
        {
            OnDecisionNeeded(string.Empty);
        }

        public void OnTimeInGroundFinished()
        {
            SetState("GetUp");
        }

        public void OnGetUp()
        {
            OnDecisionNeeded(string.Empty);
        }

        public void OnBeReleased()
        {
            SetState("MeleeAxeAttack");
        }
        
        /// <summary>
        /// The checks run in this order: a lost, dead or stale target sends the NPC to seeking;
        /// being off-screen, or near the target but cornered, forces Overpass; otherwise the
        /// distance picks the weight table.
        /// </summary>
        public void OnDecisionNeeded(string subject)
        {
            if (_target == null || _target.IsDead || _refreshTargetTimer.IsCompleted)
            {
                SetState("SeekingTarget");
                return;
            }

            if (!IsInsideScreenBounds())
            {
                DecideWeights(overPass: 100);
                return;
            }

            if (_targetDetector.isNearby)
            {
                if (Cornered())
                {
                    DecideWeights(overPass: 100);
                    return;
                }

                DecideWhenClose();
            }
            else
                DecideWhenFar();
        }

	    /// <summary>
	    /// A new decision follows every attack, whether or not it landed.
	    /// </summary>
	    public void OnAttackFinished(string name, bool success)
        {
            OnDecisionNeeded("X");
        }

	    public bool IsAttacking()
	    {
		    return false;
	    }

	    public void DrawGizmosSelected()
        {
        }
        
        /// <summary>
        /// Requires a target to have been selected; ThrowAxeAttack calls this on entry.
        /// </summary>
        public GameObject GetTarget()
        {
            return _target.Transform.gameObject;
        }

        private bool IsInsideScreenBounds()
        {
            return ScreenBounds.Get().Contains(_selector.Position);
        }
        

        private bool Cornered()
        {
            var screenBounds = ScreenBounds.Get();
            var pos = _selector.Position;
            // Example: with a left bound of 0, an x of 4 or less counts as cornered.
            return pos.x <= screenBounds.left + 4 || pos.x >= screenBounds.right - 4;
        }

        private void DecideWhenClose()
        {
            if (SamePlane() && CanReachWithMeleeAttack())
                DecideWeights(meleeAttack: 90, moveAway: 10, moveAround: 10);
            else
                DecideWeights(chase: 30, moveAway: 30, wait: 20, moveAround: 20);
        }

        private void DecideWhenFar()
        {
            if (SamePlane() && CanReachWithAxeThrown())
                DecideWeights(throwAttack: 60, moveAway: 20, wait: 10, approach: 10);
            else
                DecideWeights(chase: 35, moveAway: 45, wait: 20);
        }

        /// <summary>
        /// Melee reach needs the target's position inside the melee collider bounds and vertical
        /// alignment within 1 unit.
        /// </summary>
        private bool CanReachWithMeleeAttack() => _axeMeleeCollider.bounds.Contains(_target.Position) && MathUtil.AreYAligned(_selector.Transform, _target.Transform, 1);

        private bool CanReachWithAxeThrown()
        {
            if (!AxeIsReady())
                return false;

            // Counts from when ThrowAxeAttack was chosen in SetState, not from when the axe
            // actually left.
            return _timeSinceAxeThrown >= 3f;
        }

        private bool SamePlane()
        {
            if (_target == null)
                return false;
            
            return DecisionHelper.SamePlane(_selector.Position, _target.Position);
        }
        
        private bool AxeIsReady() => _axe.IsReadyToBeThrown;

        /// <summary>
        /// A new movement state must be added here, or the near-target reaction and the forced
        /// melee will skip it.
        /// </summary>
        private bool IsInMovementState() =>
            _stateMachineMb.currentStateName == "Wait" || _stateMachineMb.currentStateName == "Chase" || 
            _stateMachineMb.currentStateName == "MoveAround" || _stateMachineMb.currentStateName == "Approach" || 
            _stateMachineMb.currentStateName == "MoveAway" || _stateMachineMb.currentStateName == "Overpass" || _stateMachineMb.currentStateName == "Roam";

        private void DecideWeights(int meleeAttack = 0, int throwAttack = 0, int chase = 0, int moveAway = 0, int wait = 0, 
            int approach = 0, int moveAround = 0, int overPass = 0)
        {
            // Clearing first means any weight left out of a call counts as zero.
            _decisionSelector.Clear();

            var res = _decisionSelector.PutWeight("MeleeAxeAttack", meleeAttack)
                .PutWeight("ThrowAxeAttack", throwAttack)
                .PutWeight("Approach", approach)
                .PutWeight("Chase", chase)
                .PutWeight("MoveAway", moveAway)
                .PutWeight("Wait", wait)
                .PutWeight("MoveAround", moveAround)
                .PutWeight("Overpass", overPass)
                .Decide();

            SetState(res);
        }

        private void SetState(string newState)
        {
            // Resetting here restarts the 3 s throw cooldown on every route into the throw,
            // including the weighted one.
            if (newState == "ThrowAxeAttack")
                _timeSinceAxeThrown = 0;

            _stateMachineMb.SetCurrentState(newState);
        }
    }
}
