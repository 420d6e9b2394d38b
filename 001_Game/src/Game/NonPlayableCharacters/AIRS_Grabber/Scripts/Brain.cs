/*
 * Chooses the grabber NPC's next combat state by name and sets it on its AIRS_Grabber_CombatFsm.
 * State callbacks (hurt, get up, release, attack finished) and a per-frame proximity check all
 * lead into OnDecisionNeeded. That method first applies fixed rules in order: rebuild a missing
 * arm, reseek a missing, dead or stale target, melee on a near signal, and move back onto the
 * screen. Failing those, it scores ten candidate states from the three range detectors, the
 * same-plane test, the attacker cap and the wall-behind check, and DecisionSelector picks one. Arm
 * presence is not stored here; it is read and written through the combat FSM's animation
 * collection.
 */
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common.Scripts;
using Game.Common.Helpers;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Grabber.Scripts
{
    public class Brain : INpcCombatBrain
    {
        /// <summary>
        /// State names shared with the combat state machine; SetState hands these strings straight
        /// to SetCurrentState.
        /// </summary>
        public static class States
        {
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
            public const string SEEKING_TARGET = "SeekingTarget";
                
            public const string WAIT = "Wait";
            public const string APPROACH = "Approach";
            public const string CHASE = "Chase";
            public const string ROAM = "Roam";
            public const string MOVE_AROUND = "MoveAround";
            public const string MELEE_ATTACK = "MeleeAttack";
            public const string CHARGE_ATTACK = "ChargeAttack";
            public const string MOVE_BACK = "MoveBack";
            public const string THROW_ARM = "ThrowArm";
            public const string CREATE_ARM = "CreateArm";
            
            public const string CHASE_FOR_DISTANCE_ATTACK = "ChaseForDistanceAttack";
            public const string ESCAPE = "Escape";
            
            public const string APPROACH_SCREEN_CENTER = "ApproachScreenCenter";
        }

        private readonly AIRS_Grabber_CombatFsm _stateMachineMb;
        
        /// <summary>
        /// Reading checks which animation collection is loaded and writing swaps it, so setting
        /// false makes the next decision choose CreateArm.
        /// </summary>
        public bool armPresent
        {
            get => this._stateMachineMb.IsArmPresent;
            set => this._stateMachineMb.UpdateArmPresence(value);
        }
        
        private readonly Selector _actorSelector;
        /// <summary>
        /// Null until OnEnemySelected; while it is null, Update does nothing and any decision goes
        /// to SeekingTarget.
        /// </summary>
        private Selector _target;

        private readonly TargetDetector _targetDetector;
        private readonly TargetDetector _shortDistanceDetector;
        private readonly TargetDetector _longDistanceDetector;
        private readonly HitBoxComponent _wallBehindChecker;
        private const float HORIZONTAL_REACH_DISTANCE_FOR_MELEE_ATTACK = 2;
        private const float HORIZONTAL_REACH_DISTANCE_FOR_CHARGE_ATTACK = 6;
        /// <summary>
        /// Subject that Update passes when the target is close and on the same plane;
        /// OnDecisionNeeded turns it into MeleeAttack.
        /// </summary>
        private const string NEAR_DECISION_TOPIC = "NEAR";
        /// <summary>
        /// Tolerance handed to DecisionHelper.SamePlane for treating the actor and the target as
        /// being on one plane.
        /// </summary>
        private const float SAME_PLANE_DISTANCE = 0.5f;

        /// <summary>
        /// One-slot buffer reused by WallBehind for the wall overlap query, so no array is
        /// allocated on each decision.
        /// </summary>
        private readonly Collider2D[] _wallsHits = new Collider2D[1];

        public Brain(AIRS_Grabber_CombatFsm stateMachineMb, TargetDetector detector, TargetDetector shortDistanceDetector, TargetDetector longDistanceDetector, Selector actorSelector, HitBoxComponent wallBehindChecker)
        {
            this._stateMachineMb = stateMachineMb;
            this._targetDetector = detector;
            this._shortDistanceDetector = shortDistanceDetector;
            this._longDistanceDetector = longDistanceDetector;
            this._wallBehindChecker = wallBehindChecker;
            _actorSelector = actorSelector;
            // Registers every key that DecideWeights later weights. CreateArm and SeekingTarget
            // are not among them because they are only ever set directly.
            this._decisionSelector = new DecisionSelector()
                .AddKey("Approach").AddKey("Wait").AddKey("Chase")
                .AddKey("MoveAround").AddKey("Roam").AddKey("MoveBack")
                .AddKey("MeleeAttack")
                .AddKey("ChaseForDistanceAttack")
                .AddKey("ThrowArm")
                .AddKey("Escape").Build();
            // Counts 5 of frame time, since Update steps it with Time.deltaTime. Once it
            // completes, the next decision goes to SeekingTarget; OnEnemySelected resets it.
            this._refreshTargetTimer = new Timer(5);
        }

        private DecisionSelector _decisionSelector;
        private readonly Timer _refreshTargetTimer;

        /// <summary>
        /// Points all three detectors at the new target and restarts the refresh timer before
        /// deciding, so the fresh target is not treated as stale. The "??" subject matches no
        /// special topic and acts like a plain decision.
        /// </summary>
        public void OnEnemySelected(Selector targetSelector)
        {
            _target = targetSelector;
            _targetDetector.ConfigureTarget(targetSelector);
            _shortDistanceDetector.ConfigureTarget(targetSelector);
            _longDistanceDetector.ConfigureTarget(targetSelector);
            _refreshTargetTimer.Reset();
            OnDecisionNeeded("??");
        }

        public void Update()
        {
            if (_target == null)
            {
                return;
            }
            
            // The timer only advances while a target exists. It can complete in any state, but it
            // takes effect only at the next decision.
            _refreshTargetTimer.Step(Time.deltaTime);

            string currentStateName = _stateMachineMb.currentStateName;
            // Only these movement states are interrupted by the near check; attacks, hurt and arm
            // states run until their own callbacks ask for a decision.
            if (currentStateName != States.CHASE_FOR_DISTANCE_ATTACK && 
                currentStateName != States.ROAM && 
                currentStateName != States.MOVE_AROUND && 
                currentStateName != States.MOVE_AROUND && currentStateName != States.APPROACH && 
                currentStateName != States.WAIT)
            {
                return;
            }

            // Example: the target is on the same plane and inside the short-distance detector
            // while the NPC is in Roam. This gives NEAR, which becomes MeleeAttack unless the arm
            // is missing or the target needs reseeking. Once MeleeAttack is set, the state is no
            // longer in the list above, so the check stops firing.
            if (SamePlane() && _shortDistanceDetector.isNearby)
            {
                OnDecisionNeeded(NEAR_DECISION_TOPIC);
            }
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

        /// <summary>
        /// Being hurt always retreats to MoveBack without weighing any other option.
        /// </summary>
        public void OnBeHurt()
        {
            SetState(States.MOVE_BACK);
        }

        public void OnTimeInGroundFinished()
        {
            this._stateMachineMb.SetCurrentState("GetUp");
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

        public void OnDecisionNeeded(string subject = null)
        {
            // CreateArm reports back with this subject; marking the arm present first stops the
            // next check from sending the NPC straight back to CreateArm.
            if (subject == "CreatedArm")
            {
                this.armPresent = true;
            }
            
            // With no arm, nothing else is considered, not even a missing target.
            if (!armPresent)
            {
                SetState(States.CREATE_ARM);
                return;
            }
            
            // Checked before any later use of _target, so the Position reads below never see null.
            if (_target == null || _target.IsDead || _refreshTargetTimer.IsCompleted)
            {
                SetState(States.SEEKING_TARGET);
                return;
            }
            
            if (subject == NEAR_DECISION_TOPIC)
            {
                SetState(States.MELEE_ATTACK);
                return;
            }
            
            // An actor outside the screen bounds always approaches, whatever the range.
            if (!DecisionHelper.InsideScreenBounds(_actorSelector.Position))
            {
                SetState(States.APPROACH);
                return;
            }
            
            // The attacker cap gates all three attack weights, so when too many attackers are
            // around only movement and escape can score.
            bool maxNumberOfAttackersNotReached = !DecisionHelper.MaxNumbersOfAttackersAround(_actorSelector, _target.Position);
            bool nearOfTargetSelector = _shortDistanceDetector.isNearby;
            bool nearOfTargetDetector = _targetDetector.isNearby;
            bool nearOfLongDistanceDetector = _longDistanceDetector.isNearby;
            bool samePlane = SamePlane();

            // Attack weights: melee needs the short detector on the same plane; long range off the
            // plane gives ChaseForDistanceAttack; long range on the same plane but outside the
            // target detector gives ThrowArm.
            int attack = maxNumberOfAttackersNotReached && nearOfTargetSelector && samePlane ? 50 : 0;
            int chargeAttack = maxNumberOfAttackersNotReached && nearOfLongDistanceDetector && !samePlane ? 100 : 0;
            int chargeAttackSamePlane = maxNumberOfAttackersNotReached && nearOfLongDistanceDetector && !nearOfTargetDetector && samePlane ? 100 : 0;

            int wait = nearOfLongDistanceDetector && !nearOfTargetDetector && samePlane ? 10 : 0;
            int approachOpt = nearOfLongDistanceDetector ? 10 : 0;
            // Named chase but passed as the MoveAround weight. It is never zero: 10 when near the
            // target detector off the plane, 5 otherwise.
            int chase = nearOfTargetDetector && !samePlane ? 10 : 5;

            int escape = nearOfTargetDetector && WallBehind() ? 100 : 0;
            // Example: the target is only in the long-distance detector, on the same plane, with
            // the cap not reached. This gives approach 0, wait 10, roam 10, moveAround 5, attack
            // 0, throwArm 100, chaseForDistanceAttack 0 and escape 0. With the target out of long
            // range: approach 100, moveAround 5, and the rest 0 apart from a possible escape.
            // Chase and MoveBack are always 0 here.
            DecideWeights(approach: nearOfLongDistanceDetector ? 0 : 100, wait, chase: 0, roam: approachOpt, moveAround: chase, moveBack: 0,
            attack, throwArm: chargeAttackSamePlane, chaseForDistanceAttack: chargeAttack, escape);
        }

        public bool IsAttacking()
        {
            // Reads the selector's combat state machine rather than _stateMachineMb, and counts
            // only MeleeAttack and ChargeAttack as attacking, not ThrowArm.
            string currentStateNameFSM = _actorSelector.CombatStateMachine.currentStateName;
            return currentStateNameFSM == States.MELEE_ATTACK || currentStateNameFSM == States.CHARGE_ATTACK;
        }

        private bool SamePlane()
        {
            return DecisionHelper.SamePlane(_actorSelector.Position, _target.Position, SAME_PLANE_DISTANCE);
        }

        private bool WallBehind()
        {
            return _wallBehindChecker.CheckOverlapWithWall(_wallsHits);
        }

        private void DecideWeights(int approach = 0, 
            int wait = 0, 
            int chase = 0,
            int roam = 0,
            int moveAround = 0,
            int moveBack = 0,
            int attack = 0,
            int throwArm = 0,
            int chaseForDistanceAttack = 0, 
            int escape = 0)
        {
            // Clearing first drops the previous call's weights, so only this call's values take
            // part.
            _decisionSelector.Clear();
            _decisionSelector.PutWeight(States.APPROACH, approach).PutWeight(States.WAIT, wait).PutWeight(States.CHASE, chase)
                .PutWeight(States.MOVE_AROUND, moveAround).PutWeight(States.ROAM, roam)
                .PutWeight(States.MOVE_BACK, moveBack)
                .PutWeight(States.MELEE_ATTACK, attack).PutWeight(States.THROW_ARM, throwArm)
                .PutWeight(States.CHASE_FOR_DISTANCE_ATTACK, chaseForDistanceAttack)
                .PutWeight(States.ESCAPE, escape);
            // Decide returns one of the registered keys, which goes straight to SetState.
            string name = _decisionSelector.Decide();
            SetState(name);
        }

        private void SetState(string stateName)
        {
            // Passes true as the second argument, unlike the direct GetUp change in
            // OnTimeInGroundFinished.
            _stateMachineMb.SetCurrentState(stateName, true);
        }
    }
}
