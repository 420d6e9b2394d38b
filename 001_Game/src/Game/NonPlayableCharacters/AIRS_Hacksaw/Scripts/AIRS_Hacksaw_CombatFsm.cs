/*
 * Runs combat for this NPC through a combat state machine. Initialize builds a Brain from two
 * child TargetDetectors and injects the selector, brain and pathfinding Seeker into the state
 * hierarchy. Each update then ticks the brain after the base machine. Whenever an event or a state
 * asks for a decision, the Brain scores candidate states from detector readings, plane alignment,
 * screen bounds and obstacle checks, lets a DecisionSelector pick one, and switches the machine to
 * it with a DataBundle that carries a landing point for jump states. When the target is lost,
 * dead, on the ground or its refresh timer has run out, control goes to SeekingTarget, and
 * OnEnemySelected later installs a new target and restarts the cycle.
 */
using System;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Common.Helpers;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;
using UnityEngine;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Pathfinding;

namespace Game.NonPlayableCharacters.AIRS_Hacksaw.Scripts
{
    public class AIRS_Hacksaw_CombatFsm : NpcCombatFSM
    {
        /// <summary>
        /// The Brain must exist before ComponentInjector runs, because the injector receives _brain
        /// both as INpcCombatBrain and as Brain. Child objects named TargetDetector and
        /// LongTargetDetector must exist, or Find returns null and the GetComponent call on it
        /// throws.
        /// </summary>
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            var npcSeeker = GetComponentInParent<Seeker>();
            var detector = transform.Find("TargetDetector").GetComponent<TargetDetector>();
            var longTargetDetector = transform.Find("LongTargetDetector").GetComponent<TargetDetector>();
            _brain = new Brain(this, detector, longTargetDetector, _selector);

            // Instead of directly creating the states in the Feature like it was before, now we are using a component injector
            // In this way we can inject all the different properties without relying on anything else
            // This can be useful in the playable characters fsm to not have to add extra fsms for the combos but in orden
            // to creates those combos we need to inject new properties.
            // We can apply more generic singletons to be injected like the combat feature.
            ComponentInjector
                .ConfigureHierarchy<Selector, INpcCombatBrain, Brain, Seeker>(
                    this,
                    _selector,
                    _brain,
                    _brain as Brain,
                    npcSeeker);
        }

        /// <summary>
        /// The brain's Update reads the machine's current state name, so it runs after the base
        /// update of the same frame.
        /// </summary>
        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _brain.Update();
        }

        private void OnDrawGizmosSelected()
        {
            _brain?.DrawGizmosSelected();
        }

        /// <summary>
        /// Only a release while in the Grabbed state asks the brain for a new decision; a release
        /// in any other state is ignored.
        /// </summary>
        public override void OnRelease()
        {
            if (!currentStateName.Equals("Grabbed"))
                return;

            _brain.OnBeReleased();
        }
    }

    /// <summary>
    /// Chooses this NPC's next combat state by weighted scoring and switches the StateMachineMB to
    /// it; callbacks from states (hurt, get up, released, attack finished) are its entry points.
    /// </summary>
    public class Brain : INpcCombatBrain
    {
        /// <summary>
        /// Machine state names; SetState, Update and IsAttacking compare and switch by these
        /// strings, so they must match the names of the states in the hierarchy.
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

            public const string WAIT = "Wait";
            public const string APPROACH = "Approach";
            public const string CHASE = "Chase";
            public const string ROAM = "Roam";
            public const string MOVE_AROUND = "MoveAround";
            public const string MELEE_ATTACK = "MeleeAttack";
            public const string CHARGE_ATTACK = "ChargeAttack";
            public const string MOVE_BACK = "MoveBack";
            public const string VERTICAL_JUMP = "VerticalJump";
            public const string JUMP_BACK = "JumpBack";
            public const string JUMP_TO_CHASE = "JumpToChase";

        }

        private readonly StateMachineMB _stateMachineMb;
        private readonly Selector _actorSelector;
        /// <summary>
        /// Null until OnEnemySelected; the methods here that read its Position are reached only
        /// after a null check in Update, OnDecisionNeeded or DrawGizmosSelected.
        /// </summary>
        private Selector _target;
        
        private readonly TargetDetector _targetDetector;
        private readonly TargetDetector _longTargetDetector;

        /// <summary>
        /// Reach distances along x: the melee one offsets the jump-to-chase landing point from the
        /// target, and the charge one is also used as the jump-back distance.
        /// </summary>
        private const float HORIZONTAL_REACH_DISTANCE_FOR_MELEE_ATTACK = 2;
        private const float HORIZONTAL_REACH_DISTANCE_FOR_CHARGE_ATTACK = 6;
        
        private const string NEAR_DECISION_TOPIC = "NEAR";

        /// <summary>
        /// Tolerance passed to DecisionHelper.SamePlane when comparing the actor's and target's
        /// positions.
        /// </summary>
        private const float SAME_PLANE_DISTANCE = 0.5f;
        private DecisionSelector _decisionSelector;

        /// <summary>
        /// Stepped in Update only while a target exists and reset in OnEnemySelected; once it
        /// completes, the next OnDecisionNeeded goes to SeekingTarget instead of scoring.
        /// </summary>
        private Game.Common.Helpers.Timer _refreshTargetTimer;

        public Brain(StateMachineMB stateMachineMb, TargetDetector detector, TargetDetector longTargetDetector, Selector actorSelector)
        {
            _stateMachineMb = stateMachineMb;
            _targetDetector = detector;
            _longTargetDetector = longTargetDetector;
            _actorSelector = actorSelector;
            // The selector is built with eleven keys, and DecideWeights puts a weight on each of
            // these same eleven.
            _decisionSelector = new DecisionSelector()
                .AddKey(States.APPROACH)
                .AddKey(States.WAIT)
                .AddKey(States.CHASE)
                .AddKey(States.MOVE_AROUND)
                .AddKey(States.ROAM)
                .AddKey(States.MOVE_BACK)
                .AddKey(States.VERTICAL_JUMP)
                .AddKey(States.MELEE_ATTACK)
                .AddKey(States.CHARGE_ATTACK)
                .AddKey(States.JUMP_BACK)
                .AddKey(States.JUMP_TO_CHASE)
                .Build();

            // We'll use this timer to constantly select the closest target
            _refreshTargetTimer = new Game.Common.Helpers.Timer(10);
        }

        /// <summary>
        /// Both detectors are pointed at the new target and the timer restarts before deciding;
        /// "??" only needs to differ from NEAR, so the normal path runs unless the target is
        /// already dead or in the ground.
        /// </summary>
        public void OnEnemySelected(Selector targetSelector)
        {
            _target = targetSelector;
            _targetDetector.ConfigureTarget(targetSelector);
            _longTargetDetector.ConfigureTarget(targetSelector);
            _refreshTargetTimer.Reset();
            OnDecisionNeeded("??");
        }

        public void Update()
        {
            if (_target == null)
                return;

            // The timer advances only while a target is set, so it measures time spent on the
            // current target.
            _refreshTargetTimer.Step(Time.deltaTime);

            // If the target became near, we try it again not waiting for the decision for the attack
            var currentStateName = _stateMachineMb.currentStateName;
            // Early melee is considered only from the movement states; attacks, jumps, hurt and
            // get-up states request their next decision through their own callbacks.
            if (currentStateName != States.CHASE
                && currentStateName != States.ROAM
                && currentStateName != States.MOVE_AROUND
                && currentStateName != States.MOVE_AROUND
                && currentStateName != States.APPROACH)
            {
                return;
            }
            
            // Only if the position is the same or almost the same as target and it's near
            if (SamePlane() && _targetDetector.isNearby)
            {
                OnDecisionNeeded(NEAR_DECISION_TOPIC);
            }
        }

        public void DrawGizmosSelected()
        {
            if (_target == null)
                return;
            
            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(_actorSelector.Position, _target.Position);
        }

        /// <summary>
        /// Returns null when no target is set.
        /// </summary>
        public GameObject GetTarget()
        {
            return _target?.Transform.gameObject;
        }

        public Selector GetTargetSelector()
        {
            return _target;
        }

        /// <summary>
        /// Being hurt goes straight to SeekingTarget without any scoring.
        /// </summary>
        public void OnBeHurt()
        {
            SetState(States.SEEKING_TARGET);
        }

        public void OnTimeInGroundFinished()
        {
            // Switches by the literal state name and with no bundle, bypassing SetState.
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
            // After a charge attack the brain first jumps back if the path behind it is clear,
            // skipping the weighted choice; any other attack, or a blocked jump back, leads to a
            // fresh decision.
            if (name == States.CHARGE_ATTACK && CanJumpBack())
            {
                SetState(States.JUMP_BACK);
                return;
            }
            
            OnDecisionNeeded();
        }

        /// <summary>
        /// Picks the next state in stages: SeekingTarget when the target is unusable or the timer
        /// is done, melee for the NEAR topic, Approach when the actor is outside the screen bounds,
        /// and otherwise a weighted choice among eleven states.
        /// </summary>
        public void OnDecisionNeeded(string subject = null)
        {
            if (_target == null || _target.IsDead || _target.IsInGround || _refreshTargetTimer.IsCompleted)
            {
                SetState(States.SEEKING_TARGET);
                return;
            }
            
            // NEAR comes only from Update, after it has checked same plane and nearby, so melee is
            // set here without checking the attacker limit.
            if (subject == NEAR_DECISION_TOPIC)
            {
                SetState(States.MELEE_ATTACK);
                return;
            }
            
            var insideScreenBounds = DecisionHelper.InsideScreenBounds(_actorSelector.Position);
            if (!insideScreenBounds)
            {
                SetState(States.APPROACH);
                return;
            }

            // MaxNumbersOfAttackersAround returning true means the target already has enough
            // attackers around, so both attack weights drop to 0.
            var belowMaxNumberOfAttackers = !DecisionHelper.MaxNumbersOfAttackersAround(_actorSelector, _target.Position);
            var nearbyTarget = _targetDetector.isNearby;
            var distantTarget = _longTargetDetector.isNearby;
            var samePlane = SamePlane();

            var canJumpBack = CanJumpBack();
            var canVerticalJump = CanVerticalJump();
            
            // Example: the target is inside both detectors, on the same plane, the attacker limit
            // is not reached and jump back is clear. That gives melee 100, charge 0, wait 20,
            // approach 0, moveAround 5, roam 20, chase 50, moveBack 0, verticalJump 5, jumpBack 40
            // and jumpToChase 0, for a total of 240.
            var meleeAttackWeight = belowMaxNumberOfAttackers && samePlane && nearbyTarget ? 100 : 0;
            var chargeAttackWeight = belowMaxNumberOfAttackers && samePlane && !nearbyTarget && distantTarget ? 100 : 0;
            var waitWeight = distantTarget ? 20 : 5;
            // Approach gets weight only when the target is outside the long detector.
            var approachWeight = !distantTarget ? 50 : 0;
            var moveAroundWeight = nearbyTarget && !samePlane ? 10 : 5;
            var roamWeight = distantTarget ? 20 : 0;
            var chaseWeight = nearbyTarget ? 50 : distantTarget ? 10 : 0;
            var moveBackWeight = 0;
            // Wait, moveAround and verticalJump never drop below 5, while moveBack is always 0
            // here.
            var verticalJumpWeight = nearbyTarget && canVerticalJump && !samePlane ? 30 : 5;
            var jumpBackWeight = nearbyTarget && canJumpBack ? 40 : 0;
            // Jump to chase uses CanJumpToChase, so the path to the landing point is
            // checked for obstacles.
            var jumpToChaseWeight = !nearbyTarget && distantTarget && !samePlane && CanJumpToChase() ? 40 : 0;

            DecideWeights(
                attack:meleeAttackWeight, 
                approach:approachWeight, 
                wait:waitWeight,
                chase: chaseWeight, 
                roam:roamWeight, 
                moveAround:moveAroundWeight, 
                chargeAttack: chargeAttackWeight,
                moveBack: moveBackWeight,
                verticalJump: verticalJumpWeight,
                jumpBack: jumpBackWeight,
                jumpToChase: jumpToChaseWeight);
        }

        /// <summary>
        /// Checks a straight vertical move to a point with the actor's x and z and the target's y
        /// against walls and scenery; SetState sends the same point as the VERTICAL_JUMP landing
        /// point.
        /// </summary>
        private bool CanVerticalJump()
        {
            var actorPos = _actorSelector.Position;
            var targetPos = _target.Position;
            var jumpPos = new Vector3(actorPos.x, targetPos.y, actorPos.z);
            return !DecisionHelper.IsThereAnyObstacleInBetween(_actorSelector.Position, jumpPos, CombatLayers.WALL_PLUS_SCENARIO_MASK);
        }
        
        private bool CanJumpBack()
        {
            return !DecisionHelper.IsThereAnyObstacleInBetween(_actorSelector.Position, GetJumpBackPosition(), CombatLayers.WALL_PLUS_SCENARIO_MASK);
        }

        /// <summary>
        /// Example: an actor at x 3 facing 1 gets a jump-back point at x -3, and facing -1 gives x
        /// 9; only x changes.
        /// </summary>
        private Vector3 GetJumpBackPosition()
        {
            var actorFacingDir = _actorSelector.FacingDir;
            var jumpBackPos = _actorSelector.Position;
            jumpBackPos.x += HORIZONTAL_REACH_DISTANCE_FOR_CHARGE_ATTACK * -actorFacingDir;
            return jumpBackPos;
        }

        private bool CanJumpToChase()
        {
            return !DecisionHelper.IsThereAnyObstacleInBetween(_actorSelector.Position, GetJumpToChasePosition(), CombatLayers.WALL_PLUS_SCENARIO_MASK);
        }
        
        /// <summary>
        /// The landing point is the target's position shifted along x by 2 times the value from
        /// Facing.GetRelativeFacingDir; for example, a target at x 10 with a result of -1 gives x
        /// 8.
        /// </summary>
        private Vector3 GetJumpToChasePosition()
        {
            var targetPos = _target.Position;
            var jumpToChaseActorFacingDir = Facing.GetRelativeFacingDir(_actorSelector.Position, targetPos);
            targetPos.x += HORIZONTAL_REACH_DISTANCE_FOR_MELEE_ATTACK * jumpToChaseActorFacingDir;
            return targetPos;
        }

        public bool IsAttacking()
        {
            // Reads the state name from the actor selector's CombatStateMachine rather than from
            // _stateMachineMb.
            var currentStateName = _actorSelector.CombatStateMachine.currentStateName;
            return currentStateName == States.MELEE_ATTACK || currentStateName == States.CHARGE_ATTACK;
        }

        private bool SamePlane()
        {
            return DecisionHelper.SamePlane(_actorSelector.Position, _target.Position, SAME_PLANE_DISTANCE);
        }

        /// <summary>
        /// We don't use more weight params as "named parameters" explicitly to not add visual list
        /// with all the names for the callers, which would be untracktable in the future.
        /// </summary>
        private void DecideWeights(int attack = 0, int approach = 0, int wait = 0, int chase = 0,
            int roam = 0, int moveAround = 0, int chargeAttack = 0, int moveBack = 0, int verticalJump = 0, 
            int jumpBack = 0, int jumpToChase = 0)
        {
            // Clearing first drops the previous decision's weights, so every key is set from
            // scratch before Decide returns a state name, which then goes through SetState.
            _decisionSelector.Clear();
            var decisionName = _decisionSelector
                .PutWeight(States.APPROACH, approach)
                .PutWeight(States.WAIT, wait)
                .PutWeight(States.CHASE, chase)
                .PutWeight(States.MOVE_AROUND, moveAround)
                .PutWeight(States.ROAM, roam)
                .PutWeight(States.MOVE_BACK, moveBack)
                .PutWeight(States.MELEE_ATTACK, attack)
                .PutWeight(States.CHARGE_ATTACK, chargeAttack)
                .PutWeight(States.VERTICAL_JUMP, verticalJump)
                .PutWeight(States.JUMP_BACK, jumpBack)
                .PutWeight(States.JUMP_TO_CHASE, jumpToChase)
                .Decide();
            SetState(decisionName);
        }

        private void SetState(string stateName)
        {
            // Every transition gets a bundle, but only the three jump states carry a Vector3
            // target point; the others receive an empty bundle. The points are computed at the
            // moment of switching from the same positions the scoring checked.
            var bundle = DataBundle.Create();
            switch (stateName)
            {
                // We might want to advance the pos after the jump, for now we are placing him just inside the target
                case States.VERTICAL_JUMP:
                    var actorPos = _actorSelector.Position;
                    var targetPos = _target.Position;
                    // This is the same point CanVerticalJump checked for obstacles.
                    bundle.PutVector3(new Vector3(actorPos.x, targetPos.y, actorPos.z));
                    break;
                case States.JUMP_BACK:
                {
                    bundle.PutVector3(GetJumpBackPosition());
                    break;
                }
                case States.JUMP_TO_CHASE:
                {
                    bundle.PutVector3(GetJumpToChasePosition());
                    break;
                }
            }
            
            _stateMachineMb.SetCurrentState(stateName, bundle);
        }
    }
}
