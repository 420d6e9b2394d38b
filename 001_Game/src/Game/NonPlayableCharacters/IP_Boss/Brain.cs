using System;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;
using Game.NonPlayableCharacters.Scripts.Combat;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Boss
{
    /// <summary>
    /// The Iron Pin-Ups boss's decisions: a target on another plane is reached by the align jump,
    /// a far one by a fast chase or the smoke teleport (which reappears in the slide, air or run
    /// attack), a near one is cut by the katana or the area attack; a katana hit goes on to the
    /// second attack. It jumps back after getting up; below half its life it teleports more often
    /// and jumps away when hurt.
    /// </summary>
    public class Brain : INpcCombatBrain
    {
        private readonly string[] ATTACK_STATES =
        {
            StatesDefinition.KATANA_ATTACK, StatesDefinition.SECOND_ATTACK, StatesDefinition.AREA_ATTACK,
            StatesDefinition.AIR_AREA_ATTACK, StatesDefinition.RUN_ATTACK, StatesDefinition.SLIDE_ATTACK
        };

        private const float HORIZONTAL_REACH_DISTANCE_FOR_ATTACK = 3f;
        private const float SAME_PLANE_DISTANCE = 0.5f;

        private readonly StateMachineMB _fsm;
        private readonly Selector _selector;
        private readonly TargetDetector _targetDetector;
        private Selector _target;
        private DecisionSelector _decisionSelector;

        public Brain(StateMachineMB fsm, Selector selector, TargetDetector targetDetector)
        {
            _fsm = fsm;
            _selector = selector;
            _targetDetector = targetDetector;
            _decisionSelector = new DecisionSelector()
                .AddKey(StatesDefinition.KATANA_ATTACK)
                .AddKey(StatesDefinition.AREA_ATTACK)
                .AddKey(StatesDefinition.CHASE)
                .AddKey(StatesDefinition.FAST_CHASE)
                .AddKey(StatesDefinition.APPROACH)
                .AddKey(StatesDefinition.MOVE_AROUND)
                .AddKey(StatesDefinition.WAIT)
                .AddKey(StatesDefinition.JUMP_ALIGN)
                .AddKey(StatesDefinition.JUMP_EVADE)
                .AddKey(StatesDefinition.JUMP_BACK)
                .AddKey(StatesDefinition.TELEPORT)
                .Build();
        }

        /// <summary>Below half its life the boss fights in its second, faster phase.</summary>
        private bool Enraged => _selector.Character.RemainingLifePercentage <= .5f;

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
            // Only the moves toward the target are cut short once it is within the katana's reach.
            if (state != StatesDefinition.CHASE && state != StatesDefinition.FAST_CHASE && state != StatesDefinition.APPROACH) return;
            if (SamePlane() && CanReach() && !_target.IsHurtInAnyForm) OnDecisionNeeded("NEAR");
        }

        public void DrawGizmosSelected()
        {
        }

        public GameObject GetTarget()
        {
            return _target?.Transform.gameObject;
        }

        public void OnBeHurt()
        {
            if (Enraged && UnityEngine.Random.Range(0f, 1f) < .5f)
            {
                SetState(StatesDefinition.JUMP_EVADE);
                return;
            }

            OnDecisionNeeded("");
        }

        public void OnTimeInGroundFinished()
        {
            _fsm.SetCurrentState(global::NonPlayableCharacters.Combat.NpcCombatFSM.States.GetUp);
        }

        public void OnGetUp()
        {
            SetState(StatesDefinition.JUMP_BACK);
        }

        public void OnBeReleased()
        {
            OnDecisionNeeded("");
        }

        /// <summary>
        /// A katana cut that landed is followed by the second attack; after any other the boss
        /// steps aside, waits or vanishes again (the finished attack resets the body's forces
        /// after this call, so no jump starts here).
        /// </summary>
        public void OnAttackFinished(string name, bool success)
        {
            if (name == StatesDefinition.KATANA_ATTACK && success && _target != null && !_target.IsDead)
            {
                SetState(StatesDefinition.SECOND_ATTACK);
                return;
            }

            DecideWeights(moveAround: 40, wait: 30, teleport: Enraged ? 40 : 15);
        }

        public bool IsAttacking()
        {
            return Array.IndexOf(ATTACK_STATES, _fsm.currentStateName) > -1;
        }

        /// <summary>
        /// Order matters: a missing or dead target first, then the end of an align jump (attack if
        /// in reach, else chase), then off-screen recovery, then the choice by plane and distance.
        /// </summary>
        public void OnDecisionNeeded(string subject)
        {
            if (_target == null || _target.IsDead)
            {
                SetState(StatesDefinition.SEEKING_TARGET);
                return;
            }

            if (subject == "OnJumpFinished" && _fsm.currentStateName == StatesDefinition.JUMP_ALIGN)
            {
                SetState(CanReach() ? StatesDefinition.KATANA_ATTACK : StatesDefinition.FAST_CHASE);
                return;
            }

            if (!ScreenBounds.Get().Contains(_selector.Position))
            {
                SetState(StatesDefinition.APPROACH);
                return;
            }

            var teleport = Enraged ? 40 : 15;
            if (!SamePlane())
            {
                if (_targetDetector.isNearby) DecideWeights(jumpAlign: 50, chase: 50 - teleport, teleport: teleport);
                else DecideWeights(approach: 40, jumpAlign: 40, teleport: teleport);
                return;
            }

            if (CanReach())
            {
                DecideWeights(katana: 60, area: 40);
                return;
            }

            DecideWeights(fastChase: 50, teleport: teleport, moveAround: 15, wait: 10);
        }

        private bool CanReach()
        {
            return Mathf.Abs(_target.Position.x - _selector.Position.x) <= HORIZONTAL_REACH_DISTANCE_FOR_ATTACK;
        }

        private bool SamePlane()
        {
            return Mathf.Abs(_target.Position.y - _selector.Position.y) < SAME_PLANE_DISTANCE;
        }

        private void DecideWeights(int katana = 0, int area = 0, int chase = 0, int fastChase = 0, int approach = 0,
            int moveAround = 0, int wait = 0, int jumpAlign = 0, int jumpEvade = 0, int jumpBack = 0, int teleport = 0)
        {
            _decisionSelector.Clear();
            string stateName = _decisionSelector
                .PutWeight(StatesDefinition.KATANA_ATTACK, katana)
                .PutWeight(StatesDefinition.AREA_ATTACK, area)
                .PutWeight(StatesDefinition.CHASE, chase)
                .PutWeight(StatesDefinition.FAST_CHASE, fastChase)
                .PutWeight(StatesDefinition.APPROACH, approach)
                .PutWeight(StatesDefinition.MOVE_AROUND, moveAround)
                .PutWeight(StatesDefinition.WAIT, wait)
                .PutWeight(StatesDefinition.JUMP_ALIGN, jumpAlign)
                .PutWeight(StatesDefinition.JUMP_EVADE, jumpEvade)
                .PutWeight(StatesDefinition.JUMP_BACK, jumpBack)
                .PutWeight(StatesDefinition.TELEPORT, teleport)
                .Decide();
            SetState(stateName);
        }

        private void SetState(string stateName)
        {
            _fsm.SetCurrentState(stateName, DataBundle.Create(), true);
        }
    }
}
