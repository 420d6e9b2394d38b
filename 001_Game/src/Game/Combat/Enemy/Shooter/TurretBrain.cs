/*
 * Runs a shooter NPC in turret mode, choosing mostly between Wait and TurretMove and firing when a
 * shot lines up. Update adds frame time to a shot timer. While the NPC is in TurretMove or Wait,
 * it switches to the normal brain through ShooterEnemy once the detector reports the target
 * nearby. Otherwise it enters PrepareShot when all four conditions in Update hold. When the shot
 * clip finishes, OnShotDone resets the timer and biases the next choice toward Wait.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Entities.Services.Time;
using Game.Combat.Common;
using Game.NonPlayableCharacters.BW_Shooter.Combat.Scripts;
using Game.NonPlayableCharacters.Scripts.Combat;
using ElreZo.StateMachine;
using UnityEngine;
using static Game.NonPlayableCharacters.Scripts.Combat.States.DecisionHelper;

namespace Game.Combat.Enemy.Shooter {
    public class TurretBrain : INpcCombatBrain, IShooterBrain {
        public const string DecisionSubjectCornered = "DECISION_IS_CORNERED";
        
        private readonly StateMachineMB _stateMachine;
        /// <summary>
        /// Starts at 0, so the first shot waits 3 time units after construction. It keeps counting
        /// while there is no target.
        /// </summary>
        private float _timeSinceLastShot;
        private const float TIME_TO_WAIT_UNTIL_NEW_SHOT = 3f;
        private const float SAME_PLANE_DISTANCE = 0.5f;

        private Selector _target;
        private readonly Selector _selector;
        private readonly TargetDetector _targetDetector;
        private global::Game.NonPlayableCharacters.Scripts.Combat.DecisionSelector _decisionSelector;
        /// <summary>
        /// Horizontal shot range measured from the spawn point. It is also the length of the three
        /// line casts and gizmo lines.
        /// </summary>
        private const float PISTOL_REACH = 50f;
        private const float MELEE_REACH_DISTANCE = 3f;
        private readonly Transform _bulletSpawnPos;

        public TurretBrain(StateMachineMB stateMachine, Selector selector, BoxCollider2D meleeHitCollider, TargetDetector targetDetector) {
            _stateMachine = stateMachine;
            _selector = selector;
            _targetDetector = targetDetector;
            // Looked up by path under the state machine. Transform.Find returns null if that path
            // does not exist, and the gizmo and reach code read its position.
            _bulletSpawnPos = _stateMachine.transform.Find("States/Shot/BulletSpawnPos");

            _decisionSelector = new global::Game.NonPlayableCharacters.Scripts.Combat.DecisionSelector()
                .AddKey("Wait")
                .AddKey("EvadeTarget")
                .AddKey("KeepDistance")
                .AddKey("FollowingTarget")
                .AddKey("PrepareAttack")
                .AddKey("PrepareShot")
                .AddKey("TurretMove")
                .Build();
        }

        /// <summary>
        /// Draws the three parallel lines that IsTargetReachable casts along.
        /// </summary>
        public void OnDrawGizmosSelected() {
            Gizmos.color = Color.blue;
            Vector3 bulletSpawnPos = _bulletSpawnPos.position;
            Vector3 direction = bulletSpawnPos + new Vector3(PISTOL_REACH * _selector.FacingDir, 0);
            Vector3 offset = new Vector3(0, SAME_PLANE_DISTANCE);
            Gizmos.DrawLine(bulletSpawnPos, direction);
            Gizmos.DrawLine(bulletSpawnPos - offset, direction - offset);
            Gizmos.DrawLine(bulletSpawnPos + offset, direction + offset);
        }

        public void OnEnemySelected(Selector targetSelector) {
            _target = targetSelector;
            _targetDetector.ConfigureTarget(targetSelector);
            OnDecisionNeeded("TargetSelected");
        }

        /// <summary>
        /// Time accumulates before the null check. In states other than TurretMove and Wait, such
        /// as PrepareShot, Update does nothing, so a shot under way is not restarted.
        /// </summary>
        public void Update() {
            _timeSinceLastShot += TimeService.DeltaTime;

            if (_target == null) {
                return;
            }

            string currentState = _stateMachine.currentStateName;

            if (currentState != "TurretMove" && currentState != "Wait") {
                return;
            }

            if (_targetDetector.isNearby) {
                ((ShooterEnemy) _stateMachine).ChangeBrainToNormalOne();
                return;
            }
            

            // && short-circuits, so the line casts in CanReachByShot run only when the other three
            // checks pass. Example: 3.2 since the last shot, target 0.3 higher, actor on screen
            // and target 20 away with its hurtbox first on the line gives PrepareShot.
            if (ShotIntervalPassed() && SamePlane() && IsInsideScreenBounds() && CanReachByShot()) {
                SetState("PrepareShot");
            }
        }

        public void DrawGizmosSelected() { }

        /// <summary>
        /// Reads _target directly, so callers need a selected target.
        /// </summary>
        public GameObject GetTarget() {
            return _target.Transform.gameObject;
        }

        public Selector GetSelectorTarget() {
            return _target;
        }

        public void OnShotDone() {
            _timeSinceLastShot = 0;
            OnDecisionNeeded("OnShotDone");
        }

        public void OnDecisionNeeded(string subject) {
            if (_target == null) {
                SetState("SeekingTarget");
                return;
            }

            if (subject == "OnShotDone") {
                // Positional weights follow wait, evade, keepDistance, followTarget, meleeAttack,
                // shot, turretMove. After a shot, the choice is Wait 80 and TurretMove 20. Any
                // other subject, including TargetSelected, gives Wait 20 and TurretMove 80.
                DecideWeights(80, 0, 0, 0, 0, 0, 20);
            }
            else {
                DecideWeights(20, 0, 0, 0, 0, 0, 80);
            }
        }

        public void OnAttackFinished(string name, bool success) {
            SetState("KeepDistance");
        }

        /// <summary>
        /// Only the melee states count as attacking; PrepareShot does not.
        /// </summary>
        public bool IsAttacking() => _stateMachine.currentStateName switch {
            "PrepareAttack" or "MeleeHit" => true,
            _ => false
        };

        public void OnBeReleased() {
            _stateMachine.SetCurrentState("SeekingTarget");
        }

        public void OnBeHurt() {
            _stateMachine.SetCurrentState("SeekingTarget");
        }

        public void OnTimeInGroundFinished() {
            _stateMachine.SetCurrentState("GetUp");
        }

        /// <summary>
        /// Also re-enables the hit receiver when the actor stands up again.
        /// </summary>
        public void OnGetUp() {
            _stateMachine.SetCurrentState("SeekingTarget");
            _selector.HitReceiver.Enable();
        }

        private bool ShotIntervalPassed() {
            return _timeSinceLastShot >= TIME_TO_WAIT_UNTIL_NEW_SHOT;
        }

        /// <summary>
        /// True within 4 units of either horizontal screen bound. For example, with bounds.right at
        /// 20, an x of 16.5 counts.
        /// </summary>
        private bool Cornered() {
            var bounds = ScreenBounds.Get();
            Vector3 position = _selector.Transform.position;
            bool rightBound = position.x >= bounds.right - 4;
            bool leftBound = position.x <= bounds.left + 4;
            return leftBound || rightBound;
        }

        private bool IsInsideScreenBounds() {
            var bounds = ScreenBounds.Get();
            return bounds.Contains(_selector.Transform.position);
        }

        /// <summary>
        /// A target hurt in any form is never shot at. Distance is measured from the spawn point,
        /// not from the actor.
        /// </summary>
        private bool CanReachByShot() {
            if (_target.IsHurtInAnyForm) {
                return false;
            }
            Vector3 targetPos = _target.Transform.position;
            Vector3 pos = _bulletSpawnPos.position;
            var distance = Mathf.Abs(targetPos.x - pos.x);
            return distance <= PISTOL_REACH && IsTargetReachable();
        }

        private bool CanReachByMeleeAttack() {
            Vector3 targetPos = _target.Transform.position;
            Vector3 pos = _selector.Transform.position;
            var distance = Mathf.Abs(targetPos.x - pos.x);
            return distance <= MELEE_REACH_DISTANCE;
        }

        private bool SamePlane() {
            Vector3 targetPos = _target.Transform.position;
            Vector3 pos = _selector.Transform.position;
            float distance = Mathf.Abs(targetPos.y - pos.y);
            var samePlane = distance < SAME_PLANE_DISTANCE;
            return samePlane;
        }

        private void DecideWeights(int wait = 0, int evade = 0, int keepDistance = 0, int followTarget = 0,
            int meleeAttack = 0, int shot = 0, int turretMove = 0) {
            global::Game.NonPlayableCharacters.Scripts.Combat.DecisionSelector selector = _decisionSelector.Clear()
                .PutWeight("KeepDistance", keepDistance)
                .PutWeight("Wait", wait)
                .PutWeight("EvadeTarget", evade)
                .PutWeight("FollowingTarget", followTarget)
                .PutWeight("PrepareAttack", meleeAttack)
                .PutWeight("PrepareShot", shot)
                .PutWeight("TurretMove", turretMove);
            string state = selector.Decide();
            SetState(state);
        }

        /// <summary>
        /// Turning to face the target happens only here, for PrepareAttack and PrepareShot.
        /// IsTargetReachable casts along the current FacingDir, so a target behind the actor does
        /// not lead Update into PrepareShot.
        /// </summary>
        private void SetState(string newState) {
            if (newState == "PrepareAttack" || newState == "PrepareShot") {
                _selector.FaceTo(_target.Transform);
            }

            _stateMachine.SetCurrentState(newState, DataBundle.Create(), true);
        }

        /// <summary>
        /// Three casts at the spawn height and SAME_PLANE_DISTANCE above and below it. Any one
        /// reaching the target is enough.
        /// </summary>
        private bool IsTargetReachable() {
            Vector3 startPos = _bulletSpawnPos.position;
            var endPos = startPos + new Vector3(PISTOL_REACH * _selector.FacingDir, 0);

            Vector3 offset = new Vector3(0, SAME_PLANE_DISTANCE);

            return TargetCanBeReachedByABullet(startPos, endPos) ||
                   TargetCanBeReachedByABullet(startPos - offset, endPos - offset) ||
                   TargetCanBeReachedByABullet(startPos + offset, endPos + offset);
        }

        /// <summary>
        /// Linecast returns the first hurtbox on the line. If another actor's hurtbox comes first,
        /// or that collider has no HitReceiver, the target counts as unreachable.
        /// </summary>
        private bool TargetCanBeReachedByABullet(Vector3 startPosition, Vector3 destPosition) {
            var hit = Physics2D.Linecast(startPosition, destPosition, CombatLayers.HURTBOX_MASK);
            if (!hit) {
                return false;
            }

            HitReceiver hitReceiver = hit.collider.GetComponent<HitReceiver>();
            if (hitReceiver == null) {
                return false;
            }

            return hitReceiver.Selector == _target;
        }
    }
}
