/*
 * Decides the karateka enemy's next state by weighted random choice over state names, driven by
 * subject strings that states pass to OnDecisionNeeded. Preparation states report completion
 * subjects that map straight to an attack; any other subject falls through to a close or far
 * weighting, chosen by whether the target detector reports the target nearby. Update only steps
 * the target-refresh timer and keeps the karateka facing its target during WaitAndCounter.
 * SetState just forwards to the state machine.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;
using Game.Common.Helpers;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using Game.Scripts;
using Game.Scripts.Components.ClipAnimators;
using NonPlayableCharacters;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Karateka.Scripts
{
    public class Brain : INpcCombatBrain
    {
        private readonly StateMachineMB _stateMachine;
        private readonly TargetDetector _targetDetector;
        private readonly Selector _selector;

        private DecisionSelector _decisionSelector;

        private Selector _target;

        /// <summary>
        /// Subjects that map directly to a state, or to no change, and are checked in
        /// OnDecisionNeeded before any weighting.
        /// </summary>
        private const string PREPARED_FOR_STATIC_ATTACK_DECISION = "Chase_For_StaticAttack_Completed";
        private const string PREPARED_FOR_STEP_BACK_ATTACK_DECISION = "Chase_For_StepBack_Attack_Completed";
        private const string CHASED_FOR_COUNTER_ATTACK = "Chase_For_Counter_Attack_Completed";
        /// <summary>
        /// Passed by OnGetUp so the close weighting favours WaitAndCounter.
        /// </summary>
        private const string AFTER_GOT_UP = "After_Got_Up";

        private readonly Timer _refreshTargetTimer;

        public Brain(StateMachineMB stateMachine, TargetDetector targetDetector, Selector selector)
        {
            _stateMachine = stateMachine;
            _targetDetector = targetDetector;
            _selector = selector;
            _decisionSelector = new DecisionSelector()
                .AddKey("Wait")
                .AddKey("WaitAndCounter")
                .AddKey("Approach")
                .AddKey("ChaseForStepBackAttack")
                .AddKey("ChaseForStaticAttack")
                .AddKey("ChaseForCounterAttack")
                .AddKey("Roam")
                .AddKey("MoveAround")
                .AddKey("ApproachCounter")
                .AddKey("StaticAttack")
                .AddKey("StepBackAttack")
                .AddKey("StepBackAttack")
                .Build();

            _refreshTargetTimer = new Timer(5);
        }

        public void OnEnemySelected(Selector target)
        {
            _target = target;
            _targetDetector.ConfigureTarget(target);
            _refreshTargetTimer.Reset();
            // "TargetSelected" matches no special subject, so the decision comes from the close or
            // far weighting.
            OnDecisionNeeded("TargetSelected");
        }

        public void DrawGizmosSelected()
        {
        }

        public GameObject GetTarget()
        {
            // Expects a target to have been set.
            return _target.Transform.gameObject;
        }

        public void OnBeHurt()
        {
            OnDecisionNeeded("OnHurtStateFinished");
        }

        public void OnTimeInGroundFinished()
        {
            SetState("GetUp");
        }

        public void OnGetUp()
        {
            OnDecisionNeeded(AFTER_GOT_UP);
        }

        public void OnBeReleased()
        {
            // Being released leads straight to StaticAttack.
            SetState("StaticAttack");
        }

        public void Update()
        {
            if (_target == null) return;
            _refreshTargetTimer.Step(Time.deltaTime);

            if (_stateMachine.currentStateName == "WaitAndCounter")
            {
                _selector.FaceTo(_target.Transform);
            }
        }

        /// <summary>
        /// Checks run in order and the first match wins: an invalid target or expired timer gives
        /// SeekingTarget, off-screen gives Approach, then come the subject shortcuts, and otherwise
        /// the close or far weighting.
        /// </summary>
        public void OnDecisionNeeded(string subject)
        {
            if (_target == null || _target.IsDead || _refreshTargetTimer.IsCompleted)
            {
                SetState("SeekingTarget");
                return;
            }
            
            if (false == DecisionHelper.InsideScreenBounds(_selector.Position))
            {
                SetState("Approach");
                return;
            }


            if (subject == CHASED_FOR_COUNTER_ATTACK)
            {
                // This subject leaves the current state unchanged.
                return;
            }

            if (subject == PREPARED_FOR_STATIC_ATTACK_DECISION)
            {
                SetState("StaticAttack");
                return;
            }

            if (subject == PREPARED_FOR_STEP_BACK_ATTACK_DECISION)
            {
                SetState("StepBackAttack");
                return;
            }
            

            if (_targetDetector.isNearby)
            {
                DecideWhenClose(subject);
            }
            else
            {
                DecideWhenFar(subject);
            }
        }

        private void DecideWhenClose(string subject)
        {
            if (subject == AFTER_GOT_UP)
            {
                // After getting up close: WaitAndCounter 70, and 10 each for both chases and move
                // around.
                DecideWeights(staticAttack: 0, stepBackAttack: 0, chaseForStepBackAttack: 10,
                    chaseForStaticAttack: 10, chaseForCounterAttack: 0, roam: 0,  wait: 0, 
                    waitAndCounter: 70, approach: 0, moveAround: 10);
                return;
            }

            // When DecisionHelper reports enough attackers around the target, the karateka holds
            // off: wait or move around at 50 each.
            if (DecisionHelper.MaxNumbersOfAttackersAround(_selector, _target.Transform.position))
            {
                DecideWeights(staticAttack: 0, stepBackAttack: 0, chaseForStepBackAttack: 0,
                    chaseForStaticAttack: 0, chaseForCounterAttack: 0, roam: 0, wait: 50, waitAndCounter: 0,
                    approach: 0, moveAround: 50);
                return;
            }

            // On the same plane: WaitAndCounter 40, both chases 20 each, move around 20; on a
            // different plane, ChaseForStepBackAttack 40 leads.
            if (SamePlane())
            {
                DecideWeights(staticAttack: 0, stepBackAttack: 0, chaseForStepBackAttack: 20,
                    chaseForStaticAttack: 20, chaseForCounterAttack: 0, roam: 0, wait: 0, waitAndCounter: 40,
                    approach: 0, moveAround: 20);
            }
            else
            {
                DecideWeights(staticAttack: 0, stepBackAttack: 0, chaseForStepBackAttack: 40,
                    chaseForStaticAttack: 20, chaseForCounterAttack: 0, roam: 0, wait: 20, waitAndCounter: 0,
                    approach: 0, moveAround: 20);
            }
        }

        private void DecideWhenFar(string subject)
        {
            if (DecisionHelper.MaxNumbersOfAttackersAround(_selector, _target.Transform.position))
            {
                DecideWeights(staticAttack: 0, stepBackAttack: 0, chaseForStepBackAttack: 0,
                    chaseForStaticAttack: 0, chaseForCounterAttack: 0, roam: 50, wait: 50, waitAndCounter: 0,
                    approach: 0, moveAround: 0);
                return;
            }

            // Coming from Wait, the wait weight drops to 20 and roam rises to 20, compared with 30
            // and 10 otherwise.
            if (_stateMachine.currentStateName == "Wait")
            {
                DecideWeights(staticAttack: 0, stepBackAttack: 0, chaseForStepBackAttack: 0, chaseForStaticAttack: 0,
                    chaseForCounterAttack: 0, roam: 20, wait: 20, waitAndCounter: 0, approach: 30, moveAround: 30);
            }
            else
            {
                DecideWeights(staticAttack: 0, stepBackAttack: 0, chaseForStepBackAttack: 0, chaseForStaticAttack: 0,
                    chaseForCounterAttack: 0, roam: 10, wait: 30, waitAndCounter: 0, approach: 30, moveAround: 30);
            }
        }

        public void OnAttackFinished(string name, bool success)
        {
            // Success leads to Roam, failure to SeekingTarget.
            SetState(success ? "Roam" : "SeekingTarget");
        }

        /// <summary>
        /// The chase-for-attack states count as attacking as well as the attacks themselves.
        /// </summary>
        public bool IsAttacking()
        {
            string stateName = _stateMachine.currentStateName;
            return stateName == "ChaseForStaticAttack" || stateName == "ChaseForStepBackAttack" ||
                   stateName == "ChaseForCounterAttack" || stateName == "CounterAttack" ||
                   stateName == "StaticAttack" || stateName == "StepBackAttack";
        }

        private bool SamePlane()
        {
            return AttackHelper.SamePlane(_target.Position, _selector.Position);
        }

        /// <summary>
        /// Callers use named arguments; every weight defaults to 0.
        /// </summary>
        private void DecideWeights(int staticAttack = 0, int stepBackAttack = 0, int chaseForStepBackAttack = 0,
            int chaseForStaticAttack = 0, int chaseForCounterAttack = 0, int roam = 0, int wait = 0,
            int waitAndCounter = 0, int approach = 0, int moveAround = 0)
        {
            _decisionSelector.Clear();

            _decisionSelector
                .PutWeight("StaticAttack", staticAttack)
                .PutWeight("StepBackAttack", stepBackAttack)
                .PutWeight("ChaseForStepBackAttack", chaseForStepBackAttack)
                .PutWeight("ChaseForStaticAttack", chaseForStaticAttack)
                .PutWeight("ChaseForCounterAttack", chaseForCounterAttack)
                .PutWeight("Roam", roam)
                .PutWeight("Wait", wait)
                .PutWeight("WaitAndCounter", waitAndCounter)
                .PutWeight("MoveAround", moveAround)
                .PutWeight("Approach", approach);

            string decide = _decisionSelector.Decide();

            SetState(decide);
        }

        private void SetState(string newStateName)
        {
            _stateMachine.SetCurrentState(newStateName);
        }
    }
}
