/*
 * Drives the Viking boss's combat decisions by switching the state machine it is given between
 * named states. Hooks from the combat FSM and from state callbacks (hits, getting up, dwarf
 * events, finished attacks) either call OnDecisionNeeded or set a state directly. OnDecisionNeeded
 * picks the next state from the target, the fury level and weighted choices. The fury level rises
 * from 0 to at most 2 as remaining life falls, which widens the choices, shortens the pause
 * between charges and changes invulnerability. Every state change goes through SetState, which
 * also resets the charge timer and sets invulnerability for the new state.
 */
using System;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Grabbing;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.NonPlayableCharacters.VikingBoss.Scripts.States;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts
{
    public class Brain : INpcCombatBrain
    {
        /// <summary>
        /// Below fury level 2, entering any of these states makes the boss invulnerable;
        /// ToggleInvulnerable looks the new state name up here.
        /// </summary>
        private readonly string[] INVULNERABLE_STATES = { "Charge", "IncreaseFury", "MeleeAttack", "CounterAttack", "GetUp" };
        /// <summary>
        /// Update counts melee reach time, and OnBeforeHit grants invulnerability, only while the
        /// current state is one of these.
        /// </summary>
        private readonly string[] MOVEMENT_STATES = { "Wait", "Chase" };

        /// <summary>
        /// The boss's own selector, used for its position, remaining life and invulnerability;
        /// _target is the enemy being fought and stays null until OnEnemySelected.
        /// </summary>
        private readonly Game.Combat.Selector _selector;
        private Game.Combat.Selector _target;
        private readonly TargetDetector _targetDetector;

        private readonly StateMachineMB _fsm;
        private readonly VikingBossHitHandler _hitHandler;
        private readonly BoxCollider2D _meleeHitChecker;

        /// <summary>
        /// Holds the nine state keys registered in the constructor; DecideWeights puts fresh
        /// weights on them for each decision.
        /// </summary>
        private DecisionSelector _decisionSelector;
        /// <summary>
        /// Seconds added on every Update and set back to 0 whenever the state machine leaves
        /// Charge; compared against the per-level intervals below.
        /// </summary>
        private float _timeSincePerformCharge;
        /// <summary>
        /// Unbroken seconds the target has stayed in melee reach while the boss was in a movement
        /// state.
        /// </summary>
        private float _timeCanBeReachedByMelee;

        /// <summary>
        /// These strings are matched in CheckIfNeedToPlaySound, both against animation trigger
        /// values and against direct calls.
        /// </summary>
        public const string MELEE_HIT_STARTS_EVENT = "MeleeAttack_Start";
        public const string START_CHARGE_EVENT = "Start_Charge";
        public const string STOP_CHARGE_EVENT = "Stop_Charge";
        public const string INCREASE_FURY_EVENT = "Increase_Fury";
        public const string START_GET_UP_EVENT = "Start_Get_Up";
        public const string HIT_GROUND_AFTER_JUMP_EVENT = "Hit_Ground_After_Fall";
        public const string THROW_DWARF_START_EVENT = "Throw_Drawf_Start";
        public const string RUN_TO_PICK_DWARF_EVENT = "Run_To_Pick_Dwarf";
        public const string ON_DWARF_PICKED_EVENT = "On_Dwarf_Picked";
        public const string ON_DWARF_CAUGHT_EVENT = "On_Dwarf_Caught";
        public const string ON_ATTACK_CAUSE_COUNTER = "Attack_That_Caused_Counter";

        /// <summary>
        /// Used for fury levels 0, 1 and 2 in EnoughTimePassedSinceLastCharge, so level 0 must wait
        /// more than 45 seconds between charges and level 2 only more than 10.
        /// </summary>
        private const float LEVEL_1_MINIMUM_INTERVAL_BETWEEN_CHARGES = 45f;
        private const float LEVEL_2_MINIMUM_INTERVAL_BETWEEN_CHARGES = 30f;
        private const float LEVEL_3_MINIMUM_INTERVAL_BETWEEN_CHARGES = 10f;
        /// <summary>
        /// Only ever 0, 1 or 2: it starts at 0, is reset to 0, and CheckFuryLevel increments it
        /// only from 0 or 1.
        /// </summary>
        public int CurrentFuryLevel { get; private set; }

        public Brain(StateMachineMB fsm, Game.Combat.Selector selector, TargetDetector targetDetector, VikingBossHitHandler hitHandler, BoxCollider2D meleeHitBoxChecker)
        {
            this._fsm = fsm;
            this._selector = selector;
            this._targetDetector = targetDetector;
            this._meleeHitChecker = meleeHitBoxChecker;
            _hitHandler = hitHandler;

            this.CurrentFuryLevel = 0;

            // These keys must match the names used in DecideWeights; AlignToThrowDwarf is the
            // entry that DecideWeights fills from its throwDwarf argument.
            this._decisionSelector = new DecisionSelector()
                                     .AddKey("MeleeAttack")
                                     .AddKey("Chase")
                                     .AddKey("Roam")
                                     .AddKey("Wait")
                                     .AddKey("Approach")
                                     .AddKey("MoveAround")
                                     .AddKey("Charge")
                                     .AddKey("AlignToThrowDwarf")
                                     .AddKey("JumpInTheAir")
                                     .Build();
        }

        /// <summary>
        /// The target is stored before OnDecisionNeeded runs, because with no target the decision
        /// falls back to SeekingTarget.
        /// </summary>
        public void OnEnemySelected(Game.Combat.Selector selector)
        {
            _target = selector;
            _targetDetector.ConfigureTarget(selector);
            this.OnDecisionNeeded();
        }

        public void Update()
        {
            // The charge timer runs in every state, so time spent in any non-charge state counts
            // toward the next charge.
            _timeSincePerformCharge += Entities.Services.Time.TimeService.DeltaTime;
            // Outside Wait and Chase the melee timer keeps its current value rather than being
            // reset.
            if (!InMovementState()) return;

            if (CanReachWithMeleeAttack())
            {
                _timeCanBeReachedByMelee += Entities.Services.Time.TimeService.DeltaTime;
                // Example: if the target is held in reach and aligned on Y for frames totalling
                // just over one second, the boss leaves Wait or Chase for MeleeAttack and the
                // count starts over.
                if (_timeCanBeReachedByMelee > 1f)
                {
                    SetState("MeleeAttack");
                    _timeCanBeReachedByMelee = 0;
                }

                return;
            }

            // Any movement-state frame spent out of reach restarts the count.
            _timeCanBeReachedByMelee = 0;
        }

        public void DrawGizmosSelected()
        {
        }

        public UnityEngine.GameObject GetTarget()
        {
            // Returns null when no enemy has been selected.
            return _target?.Transform.gameObject;
        }

        /// <summary>
        /// Fury goes back to 0, so decisions start again from the level-0 behaviour; the charge
        /// timer keeps its value.
        /// </summary>
        public void OnResurrected()
        {
            this.CurrentFuryLevel = 0;
            this._fsm.GetState<IncreaseFury>("IncreaseFury").ResetVisualFeedback();
            CheckIfNeedToPlaySound(STOP_CHARGE_EVENT);
        }

        public void OnBeforeHit(HitDescriptor hit)
        {
            // At fury level 0 a hit never grants invulnerability here.
            if (CurrentFuryLevel == 0)
                return;

            // From fury level 1 up, a hit that would affect the boss while it is in Wait or Chase
            // makes it invulnerable; the combat FSM calls this after its base hit handling.
            if (!_hitHandler.HitWouldAffect(ref hit) || !InMovementState())
                return;

            _selector.SetInvulnerable(true);
        }

        public void OnStrongHitWithoutBeingHurt(HitDescriptor hit)
        {
            // CounterAttack is also in INVULNERABLE_STATES, so the ToggleInvulnerable call in
            // SetState keeps the flag set.
            _selector.SetInvulnerable(true);
            CheckIfNeedToPlaySound(ON_ATTACK_CAUSE_COUNTER);
            SetState("CounterAttack");
        }

        public void OnBeHurt()
        {
            // If this hurt pushed life below a threshold, the fury increase replaces the normal
            // decision.
            if (CheckFuryLevel())
                return;

            OnDecisionNeeded();
        }

        public void OnTimeInGroundFinished()
        {
            SetState("GetUp");
        }

        public void OnGetUp()
        {
            // Above fury level 0, getting up leads into JumpInTheAir and then SpawnRocks; a later
            // OnDecisionNeeded with subject ROCKS_SPAWNED chooses Chase.
            if (this.CurrentFuryLevel == 0)
            {
                OnDecisionNeeded();
                return;
            }

            SetState("JumpInTheAir");
        }

        public void OnJumpInTheAirFinished()
        {
            SetState("SpawnRocks");
        }

        /// <summary>
        /// Receives every animation trigger string from the combat FSM as well as direct calls; a
        /// string with no matching case plays nothing.
        /// </summary>
        public void CheckIfNeedToPlaySound(string stringValue)
        {
            switch (stringValue)
            {
                case MELEE_HIT_STARTS_EVENT:
                    AudioService.PlaySound("SFX_Vikings_Boss_Melee");
                    break;
                case START_CHARGE_EVENT:
                    AudioService.PlaySound("SFX_Vikings_Boss_Run");
                    break;
                case RUN_TO_PICK_DWARF_EVENT:
                    AudioService.PlaySound("SFX_Vikings_Boss_RunForLittleOne");
                    break;
                case STOP_CHARGE_EVENT:
                    AudioService.PlaySound("SFX_Vikings_Boss_Run_Stop");
                    break;
                case START_GET_UP_EVENT:
                    // The get-up sound changes once fury has risen, matching the jump-and-rocks
                    // path that OnGetUp takes above level 0.
                    AudioService.PlaySound(CurrentFuryLevel == 0? "SFX_Vikings_Boss_Ground_01" : "SFX_Vikings_Boss_Ground_02_Part1");
                    break;
                case INCREASE_FURY_EVENT:
                    AudioService.PlaySound("SFX_Vikings_Boss_Fury");
                    break;
                case HIT_GROUND_AFTER_JUMP_EVENT:
                    AudioService.PlaySound("SFX_Vikings_Boss_Ground_02_Part2_Hit");
                    break;
                case THROW_DWARF_START_EVENT:
                    AudioService.PlaySound("SFX_Vikings_Boss_Throw");
                    break;
                case ON_DWARF_CAUGHT_EVENT:
                    AudioService.PlaySound("SFX_Vikings_Boss_Throw_Catch");
                    break;
                case ON_ATTACK_CAUSE_COUNTER:
                    AudioService.PlaySound("SFX_Vikings_Boss_Counter");
                    break;
                case ON_DWARF_PICKED_EVENT:
                    AudioService.PlaySound("SFX_Vikings_Boss_RunForLittleOne_Stop");
                    break;
            }
        }

        /// <summary>
        /// The dwarf sequence runs through these hooks: GoToPickDwarf, then CradleDwarf via
        /// OnDwarfPicked, then ThrowDwarf via OnAlignedToThrowDwarf, and finally CatchDwarf via
        /// OnDwarfCatchAfterThrow.
        /// </summary>
        public void OnDwarfIsCrying()
        {
            SetState("GoToPickDwarf");
        }

        public void OnDwarfCatchAfterThrow()
        {
            SetState("CatchDwarf");
        }

        public void OnDwarfPicked()
        {
            SetState("CradleDwarf");
        }

        public void OnAlignedToThrowDwarf()
        {
            SetState("ThrowDwarf");
        }
        
        public void OnBecameInvulnerableWhenAttacked()
        {
            SetState("CounterAttack");
        }

        public void OnBeReleased()
        {
            this.OnDecisionNeeded();
        }

        public void OnAttackFinished(string name, bool success)
        {
            this.OnDecisionNeeded();
        }

        /// <summary>
        /// The checks run in a fixed order: a missing or dead target wins over everything, a
        /// pending fury increase wins over the subject, the subject wins over position, and only an
        /// on-screen boss uses the per-level weights.
        /// </summary>
        public void OnDecisionNeeded(string subject = "")
        {
            if (this._target == null || this._target.IsDead)
            {
                this.SetState("SeekingTarget");
                return;
            }

            // This runs before the subject is checked, so a FuryIncreased subject with life
            // already below the next threshold raises fury again instead of charging.
            if (CheckFuryLevel()) return;

            // After a fury increase the boss charges whether or not the charge interval has
            // passed.
            if (subject == "FuryIncreased")
            {
                SetState("Charge");
                return;
            }

            if (subject == "VikingChargeFinished")
            {
                SetState("Chase");
                return;
            }

            if (subject == "ROCKS_SPAWNED")
            {
                SetState("Chase");
                return;
            }

            // Off screen the choice is a 50/50 split between Chase and Approach at any fury level.
            if (!IsInsideScreenBounds())
            {
                DecideWeights(chase: 50, approach: 50);
                return;
            }

            // Level1Behaviour runs at fury level 0, Level2Behavior at 1 and Level3Behaviour at 2.
            switch (CurrentFuryLevel)
            {
                case 0:
                    Level1Behaviour();
                    break;
                case 1:
                    Level2Behavior();
                    break;
                case 2:
                    Level3Behaviour();
                    break;
            }
        }

        public bool IncreasingFury()
        {
            return _fsm.currentStateName == "IncreaseFury";
        }

        public bool Charging()
        {
            return _fsm.currentStateName == "Charge";
        }

        public bool IsAttacking()
        {
            return _fsm.currentStateName == "MeleeAttack" || _fsm.currentStateName == "CounterAttack";
        }

        public bool IsCradlingTheDwarf()
        {
            return _fsm.currentStateName == "CradleDwarf";
        }

        private bool IsInsideScreenBounds()
        {
            return Game.Combat.Common.ScreenBounds.Get().Contains(_selector.Position);
        }
        
        private bool CheckFuryLevel()
        {
            // && binds tighter than ||, so this tests for level 0 with life under 66 percent or
            // level 1 with life under 33 percent. Example: at level 0, a drop from 70 to 20
            // percent raises fury only to 1 here; the next check in OnDecisionNeeded raises it to
            // 2. At level 2 the test never passes.
            if (CurrentFuryLevel == 0 && _selector.Character.RemainingLifePercentage < .66f || CurrentFuryLevel == 1 && _selector.Character.RemainingLifePercentage < .33f)
            {
                CurrentFuryLevel += 1;
                SetState("IncreaseFury");
                return true;
            }

            return false;
        }
        
        private void Level1Behaviour()
        {
            // Melee reach takes priority over the weighted choice; every weight set in the three
            // level behaviours adds up to 100.
            if (CanReachWithMeleeAttack())
            {
                SetState("MeleeAttack");
                return;
            }

            if (this._targetDetector.isNearby)
            {
                // Near the target a charge is offered only once the interval has passed; otherwise
                // Chase is certain.
                if (EnoughTimePassedSinceLastCharge())
                {
                    DecideWeights(charge: 50, chase: 50);
                }
                else
                {
                    DecideWeights(chase: 100);
                }
            }
            else
            {
                if (EnoughTimePassedSinceLastCharge())
                {
                    DecideWeights(charge: 45, chase: 45, wait: 10);
                }
                else
                {
                    DecideWeights(chase: 50, moveAround: 25, approach: 25);
                }
            }
        }

        private void Level2Behavior()
        {
            if (CanReachWithMeleeAttack())
            {
                SetState("MeleeAttack");
                return;
            }

            if (this._targetDetector.isNearby)
            {
                if (EnoughTimePassedSinceLastCharge())
                {
                    DecideWeights(charge: 70, chase: 30);
                }
                else
                {
                    DecideWeights(chase: 100);
                }
            }
            else
            {
                if (EnoughTimePassedSinceLastCharge())
                {
                    DecideWeights(charge: 70, chase: 30);
                }
                else
                {
                    DecideWeights(chase: 60, approach: 40);
                }
            }
        }

        private void Level3Behaviour()
        {
            if (CanReachWithMeleeAttack())
            {
                SetState("MeleeAttack");
                return;
            }
            
            // At this level AlignToThrowDwarf gets between 35 and 70 of the 100 weight, depending
            // on distance and charge timing.
            if (this._targetDetector.isNearby)
            {
                if (EnoughTimePassedSinceLastCharge())
                {
                    DecideWeights(charge: 15, chase: 15, throwDwarf: 70);
                }
                else
                {
                    DecideWeights(chase: 30, throwDwarf: 70);
                }
            }
            else
            {
                if (EnoughTimePassedSinceLastCharge())
                {
                    DecideWeights(charge: 25, chase: 25, wait: 15, throwDwarf: 35);
                }
                else
                {
                    DecideWeights(chase: 20, wait: 20, throwDwarf: 60);
                }
            }
        }

        private bool CanReachWithMeleeAttack()
        {
            // Both conditions must hold: the target is inside the melee checker's world bounds and
            // is aligned on Y with the boss.
            return _meleeHitChecker.bounds.Contains(_target.Position) && Game.Common.MathUtil.AreYAligned(_selector.Transform, _target.Transform);
        }

        /// <summary>
        /// Every parameter defaults to 0, so each call names only the states it wants; the state
        /// returned by Decide is entered through SetState like any other.
        /// </summary>
        private void DecideWeights(int meleeAttack = 0, int charge = 0, int chase = 0, int roam = 0, int wait = 0, int approach = 0, int moveAround = 0, int throwDwarf = 0, int jumpInTheAir = 0)
        {
            this._decisionSelector.Clear();
            string stateName = _decisionSelector
                          .PutWeight("MeleeAttack", meleeAttack)
                          .PutWeight("Chase", chase)
                          .PutWeight("Roam", roam)
                          .PutWeight("Charge", charge)
                          .PutWeight("Wait", wait)
                          .PutWeight("MoveAround", moveAround)
                          .PutWeight("Approach", approach)
                          .PutWeight("AlignToThrowDwarf", throwDwarf)
                          .PutWeight("JumpInTheAir", jumpInTheAir)
                          .Decide();

            SetState(stateName);
        }

        private void ToggleInvulnerable(ref string stateName)
        {
            // At fury level 2 every state change leaves the boss invulnerable; below that the flag
            // follows INVULNERABLE_STATES, so entering Chase clears it and entering Charge sets
            // it.
            if (CurrentFuryLevel == 2)
            {
                _selector.SetInvulnerable(true);
                return;
            }

            var invulnerable = Array.IndexOf(INVULNERABLE_STATES, stateName) > -1;
            _selector.SetInvulnerable(invulnerable);
        }

        public bool InMovementState()
        {
            return Array.IndexOf(MOVEMENT_STATES, _fsm.currentStateName) > -1;
        }

        public bool InGround()
        {
            // The combat FSM's OnHit uses this to soften strong hits while the boss is down or
            // catching the dwarf.
            return _fsm.currentStateName == "CatchDwarf" || _fsm.currentStateName == "InGround" || _fsm.currentStateName == "GetUp";
        }

        private bool EnoughTimePassedSinceLastCharge()
        {
            switch (CurrentFuryLevel)
            {
                case 0: return _timeSincePerformCharge > LEVEL_1_MINIMUM_INTERVAL_BETWEEN_CHARGES;
                case 1: return _timeSincePerformCharge > LEVEL_2_MINIMUM_INTERVAL_BETWEEN_CHARGES;
                case 2: return _timeSincePerformCharge > LEVEL_3_MINIMUM_INTERVAL_BETWEEN_CHARGES;
                // This branch cannot be reached, because fury stays within 0 to 2.
                default: return false;
            }
        }

        private void SetState(string stateName)
        {
            // This reads the state being left, so the charge timer resets as a charge ends, not
            // when it starts.
            if (_fsm.currentStateName == "Charge")
            {
                _timeSincePerformCharge = 0;
            }

            ToggleInvulnerable(ref stateName);
            // The fury raised again from within its own state plays it anew for the next level.
            _fsm.SetCurrentState(stateName, stateName == "IncreaseFury");
        }
    }
}
