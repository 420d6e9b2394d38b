/*
 * Decides the boxer enemy's next combat state by weighted random choice over state names, then
 * pushes each choice into the owning state machine. States and the state machine call back into it
 * whenever something ends or happens, for example through OnDecisionNeeded, OnAttackFinished,
 * OnBeHurt and OnGetUp, so control loops between state, brain and SetState. Update polls every
 * frame: it steps the target-refresh timer and cuts passive states short when the target comes
 * within punch reach. A target is set through OnEnemySelected, which also subscribes to the
 * target's messages to trigger random dodges. OnDecisionNeeded routes to SeekingTarget while there
 * is no usable target.
 */
using System;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.States.Attack;
using Game.Common.Helpers;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.Scripts.Combat.States;
using NonPlayableCharacters;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.IP_Boxer.Scripts
{
    public class Brain : INpcCombatBrain
    {
        public readonly IP_BoxerCombatFsm stateMachineMb;
        private readonly TargetDetector _targetDetector;
        private readonly Selector _selector;

        /// <summary>
        /// Weighted picker over the ten state names registered in the constructor; DecideWeights
        /// clears and refills its weights before every pick.
        /// </summary>
        private DecisionSelector _decisionSelector;

        /// <summary>
        /// Current enemy; it stays null until OnEnemySelected, and Update does nothing while it is
        /// null.
        /// </summary>
        private Selector _target;

        private readonly BoxCollider2D _punchHitBox;
        private readonly Attack _movementAttack;
        /// <summary>
        /// Subject that Update passes when the target is in punch reach; it selects the short
        /// punch-or-back-off branch in OnDecisionNeeded.
        /// </summary>
        private const string NEAR_DECISION_KEY = "NEAR";

        /// <summary>
        /// Stepped in Update and reset for every new target; once it completes, OnDecisionNeeded
        /// drops to SeekingTarget instead of weighing options.
        /// </summary>
        private readonly Timer _refreshTargetTimer;

        private string CurrentStateName => stateMachineMb.currentStateName;

        public Brain(IP_BoxerCombatFsm stateMachineMb,Selector selector, TargetDetector targetDetector, Attack movementAttack)
        {
            this.stateMachineMb = stateMachineMb;
            _selector = selector;
            _targetDetector = targetDetector;
            // The punch hit box is looked up by name once; CanReachByPunch tests this box for
            // overlap with the target's hit receiver.
            _punchHitBox = _selector.FindColliderComponent("Punch");
            _movementAttack = movementAttack;
            // Registers every state name that DecideWeights later gives a weight to.
            _decisionSelector = new DecisionSelector()
                .AddKey(States.WAIT)
                .AddKey(States.PUNCH_ATTACK)
                .AddKey(States.UPPERCUT_ATTACK)
                .AddKey(States.APPROACH)
                .AddKey(States.CHASE)
                .AddKey(States.ROAM)
                .AddKey(States.MOVE_AROUND)
                .AddKey(States.MOVE_BACK)
                .AddKey(States.COVER)
                .AddKey(States.MOVEMENT_PUNCH)
                .Build();

            // A landed movement attack switches to MovementPunchSuccess; the finalizer removes
            // this listener again.
            _movementAttack.onAttackHit.AddListener(OnMovementAttackHit);
            _refreshTargetTimer = new Timer(5);
        }

        ~Brain()
        {
           _movementAttack.onAttackHit.RemoveListener(OnMovementAttackHit);
        }

        private void OnMovementAttackHit(Attack attack)
        {
            // Hits reported after the attack has gone inactive are ignored.
            if (!attack.Active)
            {
                return;
            }
            SetState("MovementPunchSuccess");
        }

        public void OnEnemySelected(Selector targetSelector)
        {
            // The previous target is unsubscribed first, so its messages no longer trigger dodges.
            _target?.StopListeningMessages(OnMessageFromTarget);
            _target = targetSelector;
            _targetDetector.ConfigureTarget(_target);
            _target.StartListenMessages(OnMessageFromTarget);
            _refreshTargetTimer.Reset();
            // Decides immediately, so the boxer reacts to the new target without waiting for the
            // current state to finish.
            OnDecisionNeeded();
        }

        public void Update()
        {
            if (_target == null) return;
            _refreshTargetTimer.Step(Time.deltaTime);
            // Nothing is interrupted while the target is down or hurt, or while the boxer is
            // mid-attack.
            if (_target.IsInGround || _target.IsHurtInAnyForm || IsAttacking())
            {
                return;
            }
            var state = stateMachineMb.currentStateName;
            // Only the passive Chase, Roam and Wait states can be cut short here.
            if (state != "Chase" && state != "Roam" && state != "Wait")
            {
                return;
            }

            // Example: the boxer is roaming and the target is on the same plane and inside the
            // punch box, so the NEAR decision weighs PunchAttack 60 against MoveBack 40.
            if (SamePlane() && CanReachByPunch())
            {
                OnDecisionNeeded(NEAR_DECISION_KEY);
            }
        }

        /// <summary>
        /// Called by Cover when its hit animation ends: the absorbed hit is broadcast, then the
        /// boxer counters with an uppercut. Invulnerability must be set after SetState, because
        /// SetState always clears it.
        /// </summary>
        public void OnAttackWhileCover(ref HitDescriptor hitDescriptor)
        {
            stateMachineMb.BroadcastHit(ref hitDescriptor);
            SetState(States.UPPERCUT_ATTACK);
            _selector.SetInvulnerable(true);
        }

        /// <summary>
        /// A grab is refused while covering; IP_BoxerCombatFsm.OnGrab checks this before the base
        /// grab.
        /// </summary>
        public bool OnGrabbed()
        {
            return stateMachineMb.currentStateName != States.COVER;
        }

        public void DrawGizmosSelected()
        {
        }

        public GameObject GetTarget()
        {
            return _target?.Transform.gameObject;
        }

        /// <summary>
        /// When hurt close to the target, Cover or MoveBack is chosen at 70 to 30; otherwise the
        /// boxer looks for a target.
        /// </summary>
        public void OnBeHurt()
        {
            if (_targetDetector.isNearby)
            {
                DecideWeights(cover: 70, moveBack: 30);
            }
            else
            {
                SetState(States.SEEKING_TARGET);    
            }
        }

        public void OnTimeInGroundFinished()
        {
            SetState("GetUp");
        }

        /// <summary>
        /// Getting up next to the target goes straight into Cover, with no weighting.
        /// </summary>
        public void OnGetUp()
        {
            if (_targetDetector.isNearby)
            {
                SetState(States.COVER);
            }
            else
            {
                SetState(States.SEEKING_TARGET);    
            }
        }

        public void OnBeReleased()
        {
            SetState(States.SEEKING_TARGET);            
        }

        /// <summary>
        /// Checks run in priority order, and the first match sets a state and returns: target
        /// validity and timer, the NEAR shortcut, screen bounds, the MoveBack follow-up, crowding,
        /// target condition, and finally distance and plane.
        /// </summary>
        public void OnDecisionNeeded(string subject = "")
        {
            if (_target == null || _target.IsDead || _refreshTargetTimer.IsCompleted)
            {
                SetState(States.SEEKING_TARGET);
                return;
            }
            if (subject == NEAR_DECISION_KEY)
            {
                DecideWeights(60, 0, 0, 0, 0, 0, 0, 0, 40);
                return;
            }
            if (false == DecisionHelper.InsideScreenBounds(_selector.Position))
            {
                SetState(States.APPROACH);
                return;
            }
            
            // Ending a back-off while still near an unhurt target turns into a MovementPunch;
            // invulnerability is set after SetState, which would otherwise clear it.
            if (stateMachineMb.currentStateName == "MoveBack" && _targetDetector.isNearby && false == _target.IsHurtInAnyForm)
            {
                SetState(States.MOVEMENT_PUNCH);
                _selector.SetInvulnerable(true);
                return;
            }

            // When DecisionHelper reports enough attackers around the target, the boxer holds off:
            // roam 20, wait 40, move around 30.
            if (DecisionHelper.MaxNumbersOfAttackersAround(_selector, _target.Transform.position))
            {
                DecideWeights(0, 0, 0, 20, 40, 0, 30);
                return;
            }

            // A downed or hurt target gets the same passive mix, with move around raised to 40 and
            // no attack.
            if (_target.IsHurtInAnyForm || _target.IsInGround)
            {
                DecideWeights(0, 0, 0, 20, 40, 0, 40);
                return;
            }

            if (_targetDetector.isNearby)
            {
                if (SamePlane())
                {
                    if (CanReachByPunch())
                    {
                        // Example: already chasing and now in punch reach gives punch 80 and
                        // uppercut 20; from any other state the mix is punch 60, wait 15, move
                        // around 5 and move back 20.
                        if (CurrentStateName == States.CHASE)
                        {
                            DecideWeights(punchAttack: 80, uppercutAttack: 20);
                        }
                        else
                        {
                            DecideWeights(60, 0, 0, 0, 15, 0, 5, 0, 20);
                        }
                    }
                    else if (CanReachByMovementAttack())
                    {
                        // In movement-attack range (horizontal gap under 20) but not punch range:
                        // chase and movement punch at 45 each.
                        DecideWeights(0, 0, 45, 0, 5, 0, 5, 0, 0, 45);
                    }
                    else
                    {
                        DecideWeights(0, 0, 65, 2, 10, 0, 23, 0, 0, 0);
                    }

                    
                }
                else
                {
                    // Nearby but on a different plane, the boxer mostly chases (85) to line up.
                    DecideWeights(0, 0, 85, 0, 10, 0, 5, 0, 0, 0);
                }
            }
            else if (SamePlane() && CanReachByMovementAttack())
            {
                // Not nearby but on the same plane and within movement range: chase or movement
                // punch at 45 each, move around 10.
                DecideWeights(0, 0, 45, 0, 0, 0, 10, 0, 0, 45);
            }
            else
            {
                // Far and out of movement range: chase 70, with 10 each for wait, approach and
                // move around.
                DecideWeights(0, 0, 70, 0, 10, 10, 10, 0, 0, 0);
            }
        }

        public void OnAttackFinished(string name, bool success)
        {
            // A successful attack is followed by MoveBack, a failed one by SeekingTarget.
            SetState(success ? States.MOVE_BACK : States.SEEKING_TARGET);
        }

        /// <summary>
        /// Compares raw names; "UpperCut" and "PunchAttack" equal States.UPPERCUT_ATTACK and
        /// States.PUNCH_ATTACK.
        /// </summary>
        public bool IsAttacking()
        {
            return stateMachineMb.currentStateName == "UpperCut" ||
                   stateMachineMb.currentStateName == "PunchAttack" ||
                   stateMachineMb.currentStateName == States.MOVEMENT_PUNCH;
        }

        private bool CanReachByPunch()
        {
            if (_target == null)
            {
                return false;
            }
            return HitBox.IsOverlappingWith(_punchHitBox, _target.HitReceiver.BoxCollider2D);
        }

        private bool CanReachByMovementAttack()
        {
            if (_target == null)
            {
                return false;
            }

            // Horizontal distance only; for example, x values 10 and 28 give a gap of 18, which is
            // in range.
            return Mathf.Abs(_selector.Position.x - _target.Position.x) < 20;
        }

        private bool SamePlane()
        {
            if (_target == null)
            {
                return false;
            }
            return DecisionHelper.SamePlane(_selector.Position, _target.Position);
        }

        private void OnMessageFromTarget(string messageKey)
        {
            // Ignored when the boxer can't move, the target isn't nearby, or an attack is running.
            if (false == _selector.CanMove || false == _targetDetector.isNearby)
            {
                return;
            }
            if (IsAttacking())
            {
                return;
            }

            // Three roughly even bands: up to 0.33 gives MoveBack, up to 0.66 gives Cover, and
            // above that the current state continues.
            var rnd = UnityEngine.Random.Range(0f, 1f);

            if (rnd <= 0.33f)
            {
                SetState(States.MOVE_BACK);
            }
            else if (rnd <= 0.66f)
            {
                SetState(States.COVER);
            }
        }

        /// <summary>
        /// Every weight defaults to 0, so callers pass only what they need; the positional order is
        /// punch, uppercut, chase, roam, wait, approach, move around, cover, move back, movement
        /// punch.
        /// </summary>
        private void DecideWeights(int punchAttack = 0, int uppercutAttack = 0, int chase = 0, int roam = 0,
            int wait = 0, int approach = 0, int moveAround = 0, int cover = 0, int moveBack = 0, int movementPunch = 0)
        {
            _decisionSelector.Clear();

            _decisionSelector
                .PutWeight(States.PUNCH_ATTACK, punchAttack)
                .PutWeight(States.UPPERCUT_ATTACK, uppercutAttack)
                .PutWeight(States.CHASE, chase)
                .PutWeight(States.ROAM, roam)
                .PutWeight(States.WAIT, wait)
                .PutWeight(States.APPROACH, approach)
                .PutWeight(States.MOVE_AROUND, moveAround)
                .PutWeight(States.COVER, cover)
                .PutWeight(States.MOVE_BACK, moveBack)
                .PutWeight(States.MOVEMENT_PUNCH, movementPunch);

            string decide = _decisionSelector.Decide();

            SetState(decide);
        }

        private void SetState(string newState)
        {
            // MoveBack first turns to face the target, which reads _target, so MoveBack needs a
            // target set.
            if (newState == "MoveBack")
            {
                _selector.FaceTo(_target.Transform);
            }

            // Every state change clears invulnerability and the ghost trail, so a caller that
            // wants either must set it after SetState.
            _selector.SetInvulnerable(false);
            _selector.ToggleGhostTrail(false, 0.02f, default(Color), 0.2f, 0.3f);
            stateMachineMb.SetCurrentState(newState);
        }
    }
}
