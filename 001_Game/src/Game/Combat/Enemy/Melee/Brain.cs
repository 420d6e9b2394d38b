/*
 * Chooses a melee NPC's next state by weighted random choice, with no shared attack circle.
 * Selecting a target resets a 5-unit refresh timer that Update steps by Time.deltaTime. Once the
 * timer completes, or the target is gone or dead, every decision falls back to SeekingTarget.
 * While the NPC is in Chase or Roam, Update forces a new decision as soon as the target is on the
 * same plane, within reach and not hurt. A decision first handles an off-screen actor, then a
 * prepared charge, then a target beyond the detector's nearby range, and finally splits close
 * behaviour by melee type.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Common.Helpers;
using NonPlayableCharacters.MeleeBlackWarrior1.Combat.Scripts;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Enemy.Melee {
    public class Brain : INpcCombatBrain {
        private readonly StateMachineMB _stateMachineMb;
        private readonly Selector _actorSelector;
        /// <summary>
        /// Null until OnEnemySelected runs. Update and OnDecisionNeeded return early without it,
        /// and CanReach and SamePlane assume it is set.
        /// </summary>
        private Selector _target;
        private readonly TargetDetector _targetDetector;

        private const float HORIZONTAL_REACH_DISTANCE_FOR_ATTACK = 3;
        private const float HORIZONTAL_REACH_DISTANCE_FOR_CHARGE = 10;
        /// <summary>
        /// Vertical gap limit, exclusive. Half of it sets the size of the red gizmo tick.
        /// </summary>
        private const float SAME_PLANE_DISTANCE = 0.5f;
        /// <summary>
        /// Reset on every target selection and stepped only while a target is held. Once
        /// IsCompleted, OnDecisionNeeded sends every call to SeekingTarget until another selection
        /// resets it.
        /// </summary>
        private readonly Timer _refreshTargetTimer;
        /// <summary>
        /// Subject that lets a same-plane target within charge reach (10 on x) go straight to
        /// ChargePunch, skipping the weighted choice.
        /// </summary>
        private const string PREPARE_CHARGE_DECISION = "PreparedForCharge";

        private DecisionSelector _decisionSelector;

        public Brain(StateMachineMB stateMachineMb, TargetDetector detector, Selector actorSelector) {
            _stateMachineMb = stateMachineMb;
            _targetDetector = detector;
            _actorSelector = actorSelector;
            // Seven keys, one for each DecideWeights parameter.
            _decisionSelector = new DecisionSelector()
                .AddKey("PrepareAttack")
                .AddKey("PrepareCharge")
                .AddKey("Approach")
                .AddKey("Wait")
                .AddKey("Chase")
                .AddKey("MoveAround")
                .AddKey("Roam")
                .Build();
            _refreshTargetTimer = new Timer(5);
        }

        /// <summary>
        /// Preparation states and Chase count as attacking along with ChargePunch and StaticCombo.
        /// </summary>
        public bool IsAttacking() => _stateMachineMb.currentStateName switch {
            "ChargePunch" => true,
            "StaticCombo" => true,
            "PrepareAttack" => true,
            "PrepareCharge" => true,
            "Chase" => true,
            _ => false
        };

        /// <summary>
        /// Only drawn with a target. It shows cyan attack reach at 3.2 units up, a red tick of 0.25
        /// above and below the actor, and a cyan line from actor to target. For NPCs that are not
        /// normal melee it adds blue charge reach at 3.7 units.
        /// </summary>
        public void DrawGizmosSelected() {
            if (_target == null) {
                return;
            }

            Gizmos.color = Color.cyan;
            Vector3 center = _actorSelector.Transform.position;
            Vector3 normalMeleeCenter = center + new Vector3(0, 3.2f);
            Gizmos.DrawLine(normalMeleeCenter,
                normalMeleeCenter + new Vector3(HORIZONTAL_REACH_DISTANCE_FOR_ATTACK * _actorSelector.FacingDir, 0));

            Gizmos.color = Color.red;
            var offset = new Vector3(0, SAME_PLANE_DISTANCE / 2);
            Gizmos.DrawLine(center + offset, center - offset);
            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(_actorSelector.Position, _target.Position);

            if (IsNormalMelee()) {
                return;
            }

            Gizmos.color = Color.blue;
            var maskedMeleeCenter = center + new Vector3(0, 3.7f);
            Gizmos.DrawLine(maskedMeleeCenter,
                maskedMeleeCenter +
                new Vector3(HORIZONTAL_REACH_DISTANCE_FOR_CHARGE * _actorSelector.FacingDir, 0));
        }

        /// <summary>
        /// Even reselecting the same target resets the timer, then a decision is made at once.
        /// </summary>
        public void OnEnemySelected(Selector targetSelector) {
            _target = targetSelector;
            _targetDetector.ConfigureTarget(targetSelector);
            _refreshTargetTimer.Reset();
            OnDecisionNeeded("??");
        }

        public GameObject GetTarget() {
            return _target?.Transform.gameObject;
        }

        public void OnBeHurt() {
            SetState("MoveBack");
        }

        public void OnTimeInGroundFinished() {
            _stateMachineMb.SetCurrentState("GetUp");
        }

        public void OnGetUp() {
            SetState("SeekingTarget");
        }

        public void OnBeReleased() {
            SetState("Uppercut");
        }

        /// <summary>
        /// Returns before stepping the timer when there is no target. Only Chase and Roam are
        /// interrupted here. Example: in Chase, with the target 2 units away on x, 0.2 on y and not
        /// hurt, OnDecisionNeeded("NEAR") runs. For a nearby Bald NPC that is not crowded, that
        /// picks PrepareAttack.
        /// </summary>
        public void Update() {
            if (_target == null) {
                return;
            }

            _refreshTargetTimer.Step(Time.deltaTime);
            string currentState = _stateMachineMb.currentStateName;
            if (currentState != States.CHASE &&
                currentState != States.ROAM) {
                return;
            }

            if (SamePlane() && CanReach() && !_target.IsHurtInAnyForm) {
                OnDecisionNeeded("NEAR");
            }
        }

        public void OnDecisionNeeded(string subject) {
            // The timer check makes the NPC look for a target again after the interval, even if
            // the current one is still alive.
            if (_target == null || _target.IsDead || _refreshTargetTimer.IsCompleted) {
                SetState("SeekingTarget");
                return;
            }

            // An off-screen actor goes to Approach before any distance or plane checks.
            if (!DecisionHelper.InsideScreenBounds(_actorSelector.Position)) {
                SetState("Approach");
                return;
            }

            bool canReach = CanReach();
            bool samePlane = SamePlane();

            if (subject == PREPARE_CHARGE_DECISION && samePlane &&
                CanReach(HORIZONTAL_REACH_DISTANCE_FOR_CHARGE)) {
                SetState("ChargePunch");
                return;
            }

            // When the detector does not report the target nearby, each weight set sums to 100.
            // From Wait, Approach drops from 50 to 40 and Roam rises from 10 to 20. A crowded
            // target gives an even split between Wait and Roam.
            if (!_targetDetector.isNearby) {
                if (DecisionHelper.MaxNumbersOfAttackersAround(_actorSelector, _target.Transform.position)) {
                    DecideWeights(wait: 50, roam: 50);
                    return;
                }

                if (_stateMachineMb.currentStateName == "Wait") {
                    DecideWeights(approach: 40, wait: 20, roam: 20, moveAround: 20);
                    return;
                }

                DecideWeights(approach: 50, wait: 20, roam: 10, moveAround: 20);
                return;
            }

            if (IsNormalMelee()) {
                DecideWhenCloseForNormalMelee(samePlane, canReach);
            }
            else {
                DecideWhenCloseForMaskedMelee(samePlane, canReach);
            }
        }

        /// <summary>
        /// Crowding around the target turns every other outcome into Wait or MoveAround. Otherwise
        /// only a same-plane target within 3 units on x gets a certain PrepareAttack. A target out
        /// of reach or off the plane leads mostly to Chase (80 or 70 out of 100).
        /// </summary>
        private void DecideWhenCloseForNormalMelee(bool samePlane, bool canReach) {
            if (DecisionHelper.MaxNumbersOfAttackersAround(_actorSelector, _target.Transform.position)) {
                DecideWeights(wait: 50, moveAround: 50);
                return;
            }

            if (samePlane) {
                if (canReach) {
                    DecideWeights(attack: 100);
                }
                else {
                    DecideWeights(attack: 0, wait: 10, chase: 80, moveAround: 10);
                }
            }
            else {
                DecideWeights(attack: 0, wait: 15, chase: 70, moveAround: 15);
            }
        }

        /// <summary>
        /// Positional weights follow attack, charge, approach, wait, chase, roam, moveAround. So
        /// (0, 30, 0, 10, 30, 30, 0) means charge 30, wait 10, chase 30 and roam 30. Off the plane,
        /// (0, 40, 0, 10, 10, 0, 40) means charge 40, wait 10, chase 10 and moveAround 40.
        /// </summary>
        private void DecideWhenCloseForMaskedMelee(bool samePlane, bool canReach) {
            if (DecisionHelper.MaxNumbersOfAttackersAround(_actorSelector, _target.Transform.position)) {
                DecideWeights(0, 0, 0, 50, 0, 50, 0);
                return;
            }

            if (samePlane) {
                if (canReach) {
                    DecideWeights(100);
                }
                else {
                    DecideWeights(0, 30, 0, 10, 30, 30, 0);
                }
            }
            else {
                DecideWeights(0, 40, 0, 10, 10, 0, 40);
            }
        }

        /// <summary>
        /// Roam is one of the two states Update watches. A target still reachable after an attack
        /// therefore triggers a new decision on the next frame that passes the checks.
        /// </summary>
        public void OnAttackFinished(string name, bool success) {
            SetState("Roam");
        }

        /// <summary>
        /// Compares x distance only, with an inclusive limit. The optional argument switches it to
        /// charge reach.
        /// </summary>
        private bool CanReach(float reachDistance = HORIZONTAL_REACH_DISTANCE_FOR_ATTACK) {
            Vector3 targetPos = _target.Transform.position;
            Vector3 pos = _actorSelector.Transform.position;
            var distance = Mathf.Abs(targetPos.x - pos.x);
            var canReach = distance <= reachDistance;
            return canReach;
        }

        /// <summary>
        /// The test is strict, so a vertical gap of exactly 0.5 is not the same plane.
        /// </summary>
        private bool SamePlane() {
            Vector3 targetPos = _target.Transform.position;
            Vector3 pos = _actorSelector.Transform.position;
            float distance = Mathf.Abs(targetPos.y - pos.y);
            var samePlane = distance < SAME_PLANE_DISTANCE;
            return samePlane;
        }

        /// <summary>
        /// Parameters are matched to keys by name, so the order of the PutWeight calls does not
        /// matter. Positional callers must follow the parameter order, where roam comes before
        /// moveAround.
        /// </summary>
        private void DecideWeights(int attack = 0, int charge = 0, int approach = 0, int wait = 0, int chase = 0,
            int roam = 0, int moveAround = 0) {
            _decisionSelector.Clear();
            string newState = _decisionSelector.PutWeight("PrepareAttack", attack)
                .PutWeight("PrepareCharge", charge)
                .PutWeight("Approach", approach)
                .PutWeight("Wait", wait)
                .PutWeight("Chase", chase)
                .PutWeight("MoveAround", moveAround)
                .PutWeight("Roam", roam)
                .Decide();
            SetState(newState);
        }

        private void SetState(string stateName) {
            _stateMachineMb.SetCurrentState(stateName, DataBundle.Create(), true);
        }

        /// <summary>
        /// Only a MeleeEnemy of Type Bald counts as normal melee. Every other type, and any other
        /// state machine, takes the masked branch and gets the blue gizmo line.
        /// </summary>
        private bool IsNormalMelee() {
            return _stateMachineMb is MeleeEnemy {Type: global::NonPlayableCharacters.BW_Bully.BW_BullyFSM.Type.Bald};
        }

        /// <summary>
        /// Update compares the current state name against CHASE and ROAM from here; other methods
        /// pass the names as literals.
        /// </summary>
        private static class States {
            public const string SEEKING_TARGET = "SeekingTarget";
            public const string ATTACK = "PrepareAttack";
            public const string CHARGE = "PrepareCharge";
            public const string PERFORM_CHARGE = "ChargePunch";
            public const string WAIT = "Wait";
            public const string APPROACH = "Approach";
            public const string CHASE = "Chase";
            public const string ROAM = "Roam";
            public const string MOVE_AROUND = "MoveAround";
            public const string UPPERCUT = "Uppercut";
            public const string MOVE_BACK = "MoveBack";
            public const string APPROACH_SCREEN_CENTER = "ApproachScreenCenter";
        }
    }
}
