/*
 * Drives a melee NPC's combat decisions inside an attack circle shared through StageManager.
 * Selecting a new target takes the NPC out of its old circle, registers it as an attacker on the
 * target's battle grid, and then asks for a decision. Decisions depend on whether the NPC's combat
 * FSM has an attached slot. Without one, it enters WithoutSlot carrying the target. With one, it
 * follows the slot until GetRequestForAttack hands out the melee request, whose Execute switches
 * to Chase. In Chase, a reachable target on the same plane leads to PrepareAttack. Attack points
 * and the slot go back to StageManager on the state changes and messages handled below.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat.Common;
using Game.Combat.KungFuCircle;
using NonPlayableCharacters.MeleeBlackWarrior1.Combat.Scripts;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;
using UnityEngine;
using FollowSlot = Game.NonPlayableCharacters.Scripts.Combat.States.FollowSlot;

namespace Game.Combat.Enemy.Melee {
    public class BattleCircleBrain : INpcCombatBrain {
        private readonly StateMachineMB _stateMachineMb;
        /// <summary>
        /// The NPC's own selector. Its transform is the origin for the reach checks, and its
        /// CombatStateMachine is the FSM passed to StageManager.
        /// </summary>
        private readonly Selector _actorSelector;
        /// <summary>
        /// Null until OnEnemySelected runs. DrawGizmosSelected and OnDecisionNeeded test for null,
        /// but CanReach and SamePlane read it directly, so they must only run after those tests.
        /// </summary>
        private Selector _target;
        /// <summary>
        /// One request per brain, handed out each time the slot is ready. Its Weight of 1 is also
        /// the amount passed to ReleaseAttackPoints.
        /// </summary>
        private readonly MeleeAttackRequest _meleeAttackRequest;
        private readonly TargetDetector _targetDetector;

        /// <summary>
        /// Horizontal reach for a normal attack, in world units along x only. It is also the length
        /// of the cyan gizmo line.
        /// </summary>
        private const float HORIZONTAL_REACH_DISTANCE_FOR_ATTACK = 3;
        /// <summary>
        /// In this class it is read only to draw the blue gizmo line for NPCs that are not normal
        /// melee.
        /// </summary>
        private const float HORIZONTAL_REACH_DISTANCE_FOR_CHARGE = 10;
        /// <summary>
        /// Vertical gap limit, exclusive, for the actor and the target to count as on the same
        /// plane.
        /// </summary>
        private const float SAME_PLANE_DISTANCE = 0.5f;
        private const string PREPARE_CHARGE_DECISION = "PreparedForCharge";

        /// <summary>
        /// Weighted picker over state names. DecideWeights clears it and refills every key
        /// registered in the constructor before each Decide.
        /// </summary>
        private DecisionSelector _decisionSelector;

        /// <summary>
        /// The cast runs on every read and throws InvalidCastException if the actor's combat state
        /// machine is not an NpcCombatFSM.
        /// </summary>
        private global::NonPlayableCharacters.Combat.NpcCombatFSM _npcCombatFsm =>
            (global::NonPlayableCharacters.Combat.NpcCombatFSM) _actorSelector.CombatStateMachine;

        public BattleCircleBrain(StateMachineMB stateMachineMb, TargetDetector detector, Selector actorSelector) {
            _stateMachineMb = stateMachineMb;
            _meleeAttackRequest = new MeleeAttackRequest(_stateMachineMb);
            _targetDetector = detector;
            _actorSelector = actorSelector;
            _decisionSelector = new DecisionSelector()
                .AddKey("PrepareAttack")
                .AddKey("PrepareCharge")
                .AddKey("Approach")
                .AddKey("Wait")
                .AddKey("Chase")
                .AddKey("MoveAround")
                .AddKey("Roam")
                .AddKey("KeepDistance")
                .AddKey("WithoutSlot")
                .Build();
            // The subscription lasts as long as the actor, which keeps this brain reachable; it is
            // not removed from a finalizer, which runs on the collector's thread once the actor's
            // objects are destroyed.
            actorSelector.StartListenMessages(OnMessage);
        }

        /// <summary>
        /// Preparation states and Chase count as attacking along with the strike states, so an NPC
        /// that is still moving in to hit already reports true.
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
        /// Draws only once a target exists. The cyan line sits 3.2 units above the actor and shows
        /// attack reach toward FacingDir; with FacingDir of -1 it ends 3 units to the left. The red
        /// tick runs 0.25 above and below the actor. The blue charge-reach line at 3.7 units is
        /// added only when IsNormalMelee is false.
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
            var offset = new Vector3(0, 0.25f);
            Gizmos.DrawLine(center + offset, center - offset);

            if (IsNormalMelee()) {
                return;
            }

            Gizmos.color = Color.blue;
            var maskedMeleeCenter = center + new Vector3(0, 3.7f);
            Gizmos.DrawLine(maskedMeleeCenter,
                maskedMeleeCenter +
                new Vector3(HORIZONTAL_REACH_DISTANCE_FOR_CHARGE * _actorSelector.FacingDir, 0));
        }

        public void OnBeforeStateChange(string oldState, string newState) {
            // && binds tighter than ||. Leaving Chase for any state except PrepareAttack releases
            // the points and slot, and so does leaving StaticCombo for any state. Chase to
            // PrepareAttack keeps them for the attack that follows.
            if (oldState == "Chase" && newState != "PrepareAttack" || (oldState == "StaticCombo")) {
                StageManager.instance.ReleaseAttackPoints(_npcCombatFsm, _meleeAttackRequest.Weight);
                StageManager.instance.ReleaseSlot(_npcCombatFsm);
            }
        }

        /// <summary>
        /// The grid argument is not read. FollowSlot is looked up by name on each call. Until it
        /// reports ready, the brain answers with the shared request held by NpcCombatFSM instead of
        /// its own.
        /// </summary>
        public IAttack GetRequestForAttack(BattleGrid targetBattleGrid) {
            FollowSlot followSlotComponent = _stateMachineMb.GetState<FollowSlot>("FollowSlot");
            if (followSlotComponent.IsReadyToAttack()) {
                return _meleeAttackRequest;
            }

            return global::NonPlayableCharacters.Combat.NpcCombatFSM.alwaysFalseMeleeRequest;
        }

        private void OnMessage(string key) {
            // Both hit and death leave the circle. Points are returned only if the previous state
            // held them and leaving it did not already release them, so they are not released twice.
            if (key == "OnHit" || key == "OnDead") {
                string previousState = _stateMachineMb.previousStateName;
                if (previousState == "PrepareAttack" && _npcCombatFsm.attachedSlot) {
                    StageManager.instance.ReleaseAttackPoints(_npcCombatFsm, _meleeAttackRequest.Weight);
                }

                StageManager.instance.LeaveCircle(_npcCombatFsm);
            }
        }

        /// <summary>
        /// Selecting the same target again only reconfigures the detector and decides again. A
        /// different target runs LeaveCircle and then AddAttacker on the new target's grid id. The
        /// subject string is not read by OnDecisionNeeded.
        /// </summary>
        public void OnEnemySelected(Selector targetSelector) {
            bool sameTarget = _target == targetSelector;
            _target = targetSelector;
            _targetDetector.ConfigureTarget(targetSelector);
            if (!sameTarget) {
                StageManager.instance.LeaveCircle(_npcCombatFsm);
                StageManager.instance.AddAttacker(_target.battleGrid.Id, _npcCombatFsm);
            }

            OnDecisionNeeded("??");
        }

        public GameObject GetTarget() {
            // Returns null when no target has been selected.
            return _target?.Transform.gameObject;
        }

        /// <summary>
        /// Combat events jump to fixed states. Every handler except OnTimeInGroundFinished goes
        /// through SetState with an empty bundle; that one uses the plain SetCurrentState overload.
        /// </summary>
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
        /// Nothing runs per frame; every decision comes from OnDecisionNeeded or the event
        /// callbacks.
        /// </summary>
        public void Update() { }

        /// <summary>
        /// The subject is ignored. A missing target leads to SeekingTarget and a dead target to
        /// Wait; otherwise the slot and current state choose the branch.
        /// </summary>
        public void OnDecisionNeeded(string subject) {
            if (_target == null) {
                SetState("SeekingTarget");
                return;
            }

            if (_target.IsDead) {
                SetState("Wait");
                return;
            }

            bool samePlane = SamePlane();
            bool canReach = CanReach();

            // With a slot but outside Chase, the NPC goes back to following the slot. Chase is
            // entered through MeleeAttackRequest.Execute.
            if (_npcCombatFsm.attachedSlot) {
                if (_npcCombatFsm.currentStateName == "Chase") {
                    // Each call leaves only one non-zero weight. For example, a target 0.3 units
                    // lower and 2.5 away on x passes both checks and gets PrepareAttack. The same
                    // target 4 units away fails CanReach and gets Chase again.
                    if (samePlane) {
                        if (canReach) {
                            DecideWeights(100);
                        }
                        else {
                            DecideWeights(0, 0, 0, 0, 100);
                        }
                    }
                    else {
                        DecideWeights(0, 0, 0, 0, 100);
                    }
                }
                else {
                    _stateMachineMb.SetCurrentState("FollowSlot", true);
                }
            }
            else {
                // The target selector travels to WithoutSlot inside the bundle.
                _stateMachineMb.SetCurrentState("WithoutSlot", DataBundle.Create().PutObject(_target), true);
            }
        }

        public void OnAttackFinished(string name, bool success) {
            SetState("SeekingTarget");
        }

        /// <summary>
        /// Measures x distance only, and the limit is inclusive: exactly 3 units counts as
        /// reachable however far apart the two are on y. That is why the decision tests SamePlane
        /// first.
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
        /// The parameter order is what positional calls depend on: DecideWeights(0, 0, 0, 0, 100)
        /// weights only Chase, and DecideWeights(100) weights only PrepareAttack.
        /// </summary>
        private void DecideWeights(int attack = 0, int charge = 0, int approach = 0, int wait = 0, int chase = 0,
            int roam = 0, int moveAround = 0, int keepDistance = 0, int withoutSlot = 0) {
            _decisionSelector.Clear();
            var newState = _decisionSelector.PutWeight("PrepareAttack", attack)
                .PutWeight("PrepareCharge", charge)
                .PutWeight("Approach", approach)
                .PutWeight("Wait", wait)
                .PutWeight("Chase", chase)
                .PutWeight("MoveAround", moveAround)
                .PutWeight("Roam", roam)
                .PutWeight("KeepDistance", keepDistance)
                .PutWeight("WithoutSlot", withoutSlot)
                .Decide();
            SetState(newState);
        }

        /// <summary>
        /// Every state change chosen by the brain passes a fresh empty bundle and the true flag.
        /// </summary>
        private void SetState(string stateName) {
            _stateMachineMb.SetCurrentState(stateName, DataBundle.Create(), true);
        }

        /// <summary>
        /// True only when the state machine is a MeleeEnemy whose Type is anything but Black. Any
        /// other state machine type gives false.
        /// </summary>
        private bool IsNormalMelee() {
            return _stateMachineMb is
                       MeleeEnemy {Type: not global::NonPlayableCharacters.BW_Bully.BW_BullyFSM.Type.Black};
        }

        /// <summary>
        /// State names as constants. The methods above pass the same names as string literals, so
        /// renaming a state means changing both.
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
            public const string FOLLOW_SLOT = "FollowSlot";
            public const string WITHOUT_SLOT = "WithoutSlot";
            public const string KEEP_DISTANCE = "KeepDistance";
        }

        /// <summary>
        /// The request the circle receives. It is always valid, weighs 1, and on Execute moves the
        /// NPC into Chase, where OnDecisionNeeded chooses between PrepareAttack and Chase.
        /// </summary>
        private class MeleeAttackRequest : IAttack {
            private readonly StateMachineMB _stateMachineMb;

            public MeleeAttackRequest(StateMachineMB stateMachineMb) {
                _stateMachineMb = stateMachineMb;
            }

            public bool Valid => true;
            public int Weight => 1;

            public void Execute() {
                _stateMachineMb.SetCurrentState("Chase", true);
            }
        }
    }
}
