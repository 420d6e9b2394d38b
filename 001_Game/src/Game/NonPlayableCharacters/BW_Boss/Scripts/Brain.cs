using System;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;
using Game.NonPlayableCharacters.BW_Boss.BossStates;
using Game.NonPlayableCharacters.BW_Boss.Scripts.Components;
using Game.NonPlayableCharacters.Scripts.Combat;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.BW_Boss.Scripts
{
    /// <summary>
    /// The Black Warriors boss's decisions. Near and on the target's plane it punches or hooks
    /// (and breathes fire once furious); far on the same plane it charges, shoots horizontally,
    /// chases or jumps at the target; on another plane it jumps at it, chases it or shoots from
    /// the air. The shots and the fire wait for their states' cooldowns. Its fury rises below
    /// two thirds and one third of its life: it tells its NpcFSM "Increased_Fury_Level" (the
    /// director sends minions) and jumps in the air, landing into an air shot.
    /// </summary>
    public class Brain : BW_Boss_Brain
    {
        private const string INCREASED_FURY_MESSAGE = "Increased_Fury_Level";

        private readonly string[] ATTACK_STATES =
        {
            States.ATTACK_PUNCH, States.ATTACK_HOOK, States.ATTACK_CHARGE, States.AIR_SHOT, States.HORIZONTAL_SHOT,
            States.FIRE_SHOT, States.JUMP_TO_CHASE, States.JUMP_IN_THE_AIR
        };

        private const float HORIZONTAL_REACH_DISTANCE_FOR_ATTACK = 3f;
        private const float HORIZONTAL_REACH_DISTANCE_FOR_FIRE = 6f;
        private const float SAME_PLANE_DISTANCE = 0.5f;

        private readonly StateMachineMB _fsm;
        private readonly Selector _selector;
        private readonly TargetDetector _targetDetector;
        private Selector _target;
        private DecisionSelector _decisionSelector;

        private int CurrentFuryLevel { get; set; }

        public Brain(StateMachineMB fsm, Selector selector, TargetDetector targetDetector)
        {
            _fsm = fsm;
            _selector = selector;
            _targetDetector = targetDetector;
            _decisionSelector = new DecisionSelector()
                .AddKey(States.ATTACK_PUNCH)
                .AddKey(States.ATTACK_HOOK)
                .AddKey(States.ATTACK_CHARGE)
                .AddKey(States.AIR_SHOT)
                .AddKey(States.HORIZONTAL_SHOT)
                .AddKey(States.FIRE_SHOT)
                .AddKey(States.JUMP_TO_CHASE)
                .AddKey(States.CHASE)
                .AddKey(States.APPROACH)
                .AddKey(States.WAIT)
                .AddKey(States.MOVE_AROUND)
                .AddKey(States.MOVE_BACK)
                .Build();
        }

        public void OnEnemySelected(Selector selector)
        {
            _target = selector;
            _targetDetector.ConfigureTarget(selector);
            OnDecisionNeeded("");
        }

        public void Update()
        {
            if (_target == null) return;
            var state = _fsm.currentStateName;
            // Only the moves toward the target are cut short once it is within reach.
            if (state != States.CHASE && state != States.APPROACH) return;
            if (SamePlane() && CanReach(HORIZONTAL_REACH_DISTANCE_FOR_ATTACK) && !_target.IsHurtInAnyForm) OnDecisionNeeded("NEAR");
        }

        public void DrawGizmosSelected()
        {
        }

        public GameObject GetTarget()
        {
            return _target?.Transform.gameObject;
        }

        public Selector GetTargetSelector()
        {
            return _target;
        }

        public void OnJumpInTheAirFinished()
        {
            SetState(States.AIR_SHOT);
        }

        public void OnBeHurt()
        {
            OnDecisionNeeded("");
        }

        public void OnTimeInGroundFinished()
        {
            _fsm.SetCurrentState(States.GET_UP);
        }

        public void OnGetUp()
        {
            OnDecisionNeeded("");
        }

        public void OnBeReleased()
        {
            OnDecisionNeeded("");
        }

        /// <summary>After an attack the boss steps back, aside or waits, so the next attack is not at once.</summary>
        public void OnAttackFinished(string name, bool success)
        {
            if (CheckFuryLevel()) return;
            DecideWeights(moveBack: 30, moveAround: 40, wait: 30);
        }

        public bool IsAttacking()
        {
            return Array.IndexOf(ATTACK_STATES, _fsm.currentStateName) > -1;
        }

        /// <summary>
        /// Order matters: a missing or dead target first, then a rise in fury, then the end of a
        /// jump at the target, then off-screen recovery, then the choice by plane and distance.
        /// </summary>
        public void OnDecisionNeeded(string subject)
        {
            if (_target == null || _target.IsDead)
            {
                SetState(States.SEEKING_TARGET);
                return;
            }

            if (CheckFuryLevel()) return;

            var near = SamePlane() && CanReach(HORIZONTAL_REACH_DISTANCE_FOR_ATTACK);
            if (subject == JumpAttack.DecisionTopicWhenEnded)
            {
                SetState(near ? States.ATTACK_PUNCH : States.CHASE);
                return;
            }

            if (!ScreenBounds.Get().Contains(_selector.Position))
            {
                SetState(States.APPROACH);
                return;
            }

            var fire = CurrentFuryLevel > 0 && _fsm.GetState<FireBulletSpawner>(States.FIRE_SHOT).IsCooldownCompleted ? 30 : 0;
            if (near)
            {
                DecideWeights(punch: 50, hook: 30, fire: fire);
                return;
            }

            if (!SamePlane())
            {
                var airShot = CurrentFuryLevel > 0 && _fsm.GetState<AirShot>(States.AIR_SHOT).IsCooldownCompleted() ? 30 : 0;
                DecideWeights(jump: 40, chase: 30, airShot: airShot);
                return;
            }

            var horizontalShot = _fsm.GetState<HorizontalShot>(States.HORIZONTAL_SHOT).IsCooldownCompleted() ? 30 : 0;
            DecideWeights(charge: 30, horizontalShot: horizontalShot, chase: 20, jump: 20,
                fire: CanReach(HORIZONTAL_REACH_DISTANCE_FOR_FIRE) ? fire : 0);
        }

        /// <summary>
        /// One step of fury per call: from 0 to 1 below two thirds of the life, from 1 to 2 below
        /// one third. A rise is told to the NpcFSM's listeners and starts the jump in the air.
        /// </summary>
        private bool CheckFuryLevel()
        {
            var life = _selector.Character.RemainingLifePercentage;
            if (_selector.Character.IsDead || !(CurrentFuryLevel == 0 && life < .66f || CurrentFuryLevel == 1 && life < .33f)) return false;
            CurrentFuryLevel += 1;
            ((global::NonPlayableCharacters.NpcFSM)_selector.RootStateMachine).TriggerMessage(INCREASED_FURY_MESSAGE);
            SetState(States.JUMP_IN_THE_AIR);
            return true;
        }

        private bool CanReach(float distance)
        {
            return Mathf.Abs(_target.Position.x - _selector.Position.x) <= distance;
        }

        private bool SamePlane()
        {
            return Mathf.Abs(_target.Position.y - _selector.Position.y) < SAME_PLANE_DISTANCE;
        }

        private void DecideWeights(int punch = 0, int hook = 0, int charge = 0, int airShot = 0, int horizontalShot = 0,
            int fire = 0, int jump = 0, int chase = 0, int approach = 0, int wait = 0, int moveAround = 0, int moveBack = 0)
        {
            _decisionSelector.Clear();
            string stateName = _decisionSelector
                .PutWeight(States.ATTACK_PUNCH, punch)
                .PutWeight(States.ATTACK_HOOK, hook)
                .PutWeight(States.ATTACK_CHARGE, charge)
                .PutWeight(States.AIR_SHOT, airShot)
                .PutWeight(States.HORIZONTAL_SHOT, horizontalShot)
                .PutWeight(States.FIRE_SHOT, fire)
                .PutWeight(States.JUMP_TO_CHASE, jump)
                .PutWeight(States.CHASE, chase)
                .PutWeight(States.APPROACH, approach)
                .PutWeight(States.WAIT, wait)
                .PutWeight(States.MOVE_AROUND, moveAround)
                .PutWeight(States.MOVE_BACK, moveBack)
                .Decide();
            SetState(stateName);
        }

        private void SetState(string stateName)
        {
            _fsm.SetCurrentState(stateName, DataBundle.Create(), true);
        }
    }
}
