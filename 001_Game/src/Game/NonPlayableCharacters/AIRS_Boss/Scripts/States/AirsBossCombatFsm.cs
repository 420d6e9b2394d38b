/*
 * Runs the AIRS boss fight on top of NpcCombatFSM. Initialize links both hands to this FSM, looks
 * up child objects and creates a Brain. Each PerformUpdate then steps that Brain after the base
 * update. The Brain reads rageConfiguration and calls back into LaunchDiskets, while hits arrive
 * through OnHit, which either starts death or re-checks the rage tier against remaining health.
 * State changes use the BossStates names, which the Brain and IsLaunchingDiskets compare against
 * currentStateName. OnHit raises StartDeadEvent, and the Dead state raises EndDeadEvent when its
 * sequence ends.
 */
using EZObjectPools;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner;
using Game.NonPlayableCharacters.AIRS_Boss.Hand;
using NonPlayableCharacters.Combat;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.AIRS_Boss.Scripts.States
{

    public class AirsBossCombatFsm : NpcCombatFSM
    {
        /// <summary>
        /// Event names raised on EventQueue: the first by OnHit on a lethal hit, the second when
        /// the Dead state's sequence completes.
        /// </summary>
        public const string StartDeadEvent = "Airs_Boss_Dead_Start";
        public const string EndDeadEvent = "Airs_Boss_Dead_Ended";


        public AirsBossHand leftHand;
        public AirsBossHand rightHand;

        public MinionSpawner minionSpawner;

        /// <summary>
        /// Current rage tier. Initialize sets it to level 1, and only AdjustRageLevel replaces it,
        /// and only when the tier's level number changes.
        /// </summary>
        public IRageConfiguration rageConfiguration;

        public Idle idleState;

        /// <summary>
        /// Never assigned: the rage structs return constants from their properties, so their
        /// default values already carry each tier's settings.
        /// </summary>
        private readonly Level1 _rageLevel1;
        private readonly Level2 _rageLevel2;
        private readonly Level3 _rageLevel3;

        private Brain _bossBrain;

        public Transform disketSpawnPoint { get; private set; }

        [HideInInspector] public EZObjectPool disketPool;
        public Explosions deadExplosions { get; private set; }
        public Explosions scenarioExplosions;

        public override void Initialize(IState parent, Transform objectTr)
        {
            // The hands get their back-reference first, ahead of the Brain created below that
            // drives them.
            leftHand.airsBossCombatFsm = this;
            rightHand.airsBossCombatFsm = this;

            base.Initialize(parent, objectTr);

            // Transform.Find returns null for a missing child: a missing DisketPool or
            // DeadExplosions child throws here, and a missing DisketSpawnPoint leaves the property
            // null.
            disketSpawnPoint = _selector.spriteTr.Find("DisketSpawnPoint");
            disketPool = transform.Find("DisketPool").GetComponent<EZObjectPool>();
            deadExplosions = _selector.spriteTr.Find("DeadExplosions").GetComponent<Explosions>();
            // Kept off until the Dead state enables it, so no dead explosions play during the
            // fight.
            deadExplosions.enabled = false;

            rageConfiguration = _rageLevel1;
            _bossBrain = new Brain(this, leftHand, rightHand);

            _selector.Shadow.Disable();
            _selector.HitReceiver.Disable(true);

            ComponentInjector.ConfigureHierarchy(this, this);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _bossBrain.Step();
        }

        public void OnHit(HitResult hitResult)
        {
            // Hurt plays on every hit, lethal or not.
            _selector.SpriteAnimator.Play("Hurt", 0, -1, true);
            if (hitResult.deathAfterHit)
            {
                // A lethal hit switches to DEAD first, which makes Brain.Step return early from
                // then on. Then it pauses both hands and finishes the minions.
                SetCurrentState(BossStates.DEAD);
                leftHand.Pause();
                rightHand.Pause();
                minionSpawner.ImmediateFinish();
                
                EventQueue.instance.NotifyEvent(StartDeadEvent, null);
            }
            else
            {
                AdjustRageLevel();
            }
        }

        public void OnIntroFinished()
        {
            // Both hands are re-attached and sent back before the state change.
            leftHand.AttachAgain();
            leftHand.BackToTv();
            rightHand.AttachAgain();
            rightHand.BackToTv();
            SetCurrentState(BossStates.BACK_TO_IDLE);
        }

        public Selector GetTarget()
        {
            return SelectorsManager.Player.CombatFSM._selector;
        }

        
        

        internal void LaunchDiskets()
        {
            SetCurrentState(BossStates.THROWING_DISKETS);
        }

        internal void OnLaunchDisketsDone()
        {
            SetCurrentState(BossStates.BACK_TO_IDLE);
        }

        internal void OnFollowingSineMovementDone()
        {
            SetCurrentState(BossStates.IDLE);
        }

        
        internal void AdjustRageLevel()
        {
            // RemainingLifePercentage is compared with 0.33 and 0.66, so it is read as a fraction:
            // 0.5 picks level 2, 0.2 picks level 3, and exactly 0.66 falls to level 1.
            var healthPercentage = _selector.Character.RemainingLifePercentage;

            IRageConfiguration rageLevel;
            if (healthPercentage < 0.33f)
            {
                rageLevel = _rageLevel3;
            }
            else if (healthPercentage < 0.66f)
            {
                rageLevel = _rageLevel2;
            }
            else
            {
                rageLevel = _rageLevel1;
            }

            // Same tier as now: nothing is applied, so repeated hits within one health band do not
            // re-run the idle changes.
            if (rageLevel.level == rageConfiguration.level)
            {
                return;
            }

            rageConfiguration = rageLevel;
            ApplyEffectsBasedOnRageLevel();
        }

        /// <summary>
        /// Brain checks this to pause its disket timer while a round is running.
        /// </summary>
        internal bool IsLaunchingDiskets => currentStateName == BossStates.THROWING_DISKETS;

        private void ApplyEffectsBasedOnRageLevel()
        {
            // Level 1 has no branch here, so switching to it changes no idle parameters.
            if (rageConfiguration.level == 2)
            {
                idleState.UpdateParams(2.0f, 5.0f);
            }
            else if (rageConfiguration.level == 3)
            {
                idleState.UpdateParams(4.0f, 6.0f);
            }
        }

        /// <summary>
        /// State names passed to SetCurrentState and compared against currentStateName.
        /// </summary>
        public static class BossStates
        {
            public const string IDLE = "Idle";
            public const string DEAD = "Dead";

            public const string THROWING_DISKETS = "ThrowingDiskets";
            public const string BACK_TO_IDLE = "BackToIdle";
            public const string MANAGED = "Managed";
        }
    }
}
