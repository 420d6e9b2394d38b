/*
 * Runs an NPC's combat phase as a child state machine. Initialize builds a Selector around the NPC
 * body three transforms up, together with the sprite animator, flash handler, hit handler and
 * reusable event objects, and hands them to the child states. PerformEnter registers the NPC with
 * the shared FighterSet, enables its hurt box and enters the initial state; exit, disable, destroy
 * and death remove it again. Hits, grabs and throws go through the hit handler or the character,
 * then message the parent NpcFSM, post EventQueue events and play sounds. Initialize must run
 * before entry or hits, because _selector, _hitHandler and _flashHandler are created only there.
 */
using System;
using Game.Audio;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components;
using Game.Scripts.Components.SpriteAnimations;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Common.Scripts.FighterSet;
using Game.Combat.Common.Scripts;
using Game.Combat.Enemy.Melee;
using Game.Combat.Grabbing;
using Game.Combat.KungFuCircle;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using NonPlayableCharacters.BW_Bully;
using Outriders.Events;
using Pathfinding;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;

// ReSharper disable once CheckNamespace
namespace NonPlayableCharacters.Combat {
    public abstract class NpcCombatFSM : StateMachineMB, IReceivedHitHandler, IConfigurable<GameCharacter> {
        public delegate void OnDead(NpcFSM npcFsm);

        public delegate void OnHitReceived(HitDescriptor onHit);

        /// <summary>
        /// Values are explicit because Unity stores serialized enum fields as integers, so existing
        /// assets keep their type only while these numbers stay fixed.
        /// </summary>
        public enum EnemyType {
            BW_Bully=0,
            BW_Bully_Mask=1,
            BW_Shooter=2,
            BW_Tank=3,
            Biker=4,
            GemelierNormal=5,
            GemelierPoison=6,
            IP_Karateka=7,
            IP_BatGirl=8,
            IP_Ninjaka=9,
            Viking_AxeMan = 10,
            Viking_ShieldMan = 11,
            Viking_TechoExploder = 12,
            IP_Boxer = 13,
            AIRS_Wrestler = 14,
            AIRS_Hacksaw = 15,
            AIRS_Grabber = 16,
            BW_Armored = 17,
            BW_Tank_Armored = 18,
            BW_Shooter_Armored = 19,
        }

        public bool showInEnemyFaceBar = true;

        public EnemyType enemyType;
        public AnimationsCollection animationsCollection;
        public BattleGridSlot attachedSlot;

        [Tooltip("This will use a default value (SFX_PUNCH) if no one is set")]
        public AudioEventDescriptor onHitSound;

        [Tooltip("This will use a default value (SFX_PunchDeath) if no one is set")]
        public AudioEventDescriptor onDeadSound;

        [Tooltip("This will use a default value (SFX_Grab_Hit) if no one is set")]
        public AudioEventDescriptor onGrabbedHitSound;


        /// <summary>
        /// Each event object is created once and refilled before every notification, so listeners
        /// always receive the same instance carrying the latest values.
        /// </summary>
        protected readonly NpcDeath _deathEvent = new NpcDeath();
        protected readonly NpcHit _hitEvent = new NpcHit();
        protected readonly NpcGrabThrown _grabThrownEvent = new NpcGrabThrown();
        protected readonly Step _stepEvent = new Step();
        protected string stepAudioEventName = "SFX_Footsteps_Enemy_Walk";


        protected const string STEP_TRIGGER_KEY = "Step";
        private const string DEFAULT_DEATH_STATE_NAME = "Dead";

        /// <summary>
        /// Guards work that must happen once even if Initialize runs again.
        /// </summary>
        protected bool _alreadyInitialized;
        protected INpcCombatBrain _brain;
        public Selector _selector;

        protected IClipAnimator _clipAnimator;
        protected GameCharacter _character;
        protected IHitHandler _hitHandler;

        protected FlashHandler _flashHandler;
        /// <summary>
        /// Recomputed on every access from the selector, so it needs _selector built first and
        /// yields null when the root machine is not an NpcFSM.
        /// </summary>
        NpcFSM _npcFsm => _selector.RootStateMachine as NpcFSM;
        protected Action onDestroyCallback;

        /// <summary>
        /// Sum of damage from successful hits, reset to zero on Resurrect.
        /// </summary>
        private int _damageAfterDead;
        public OnHitReceived onHit;

        /// <summary>
        /// String keys sent to the parent NpcFSM through TriggerMessage; listeners match on the
        /// string value, which for OnEnteredCombat is OnEnteredInCombat.
        /// </summary>
        public static class Messages {
            public const string OnAppearedFromTopLanded = "OnAppearedFromTopLanded";
            public const string OnAppearJumpingFromBehind = "OnAppearedJumpingFromBehind";
            public const string OnNearEnemyDetected = "OnNearEnemyDetected";
            public const string OnEnteredCombat = "OnEnteredInCombat";
            public const string OnHit = "OnHit";
            public const string OnDead = "OnDead";
            public const string OnDeadCompleted = "OnDeadCompleted";
            public const string OnSpawned = "OnSpawned";
        }

        /// <summary>
        /// Reads the character passed to Configure, so Configure must have run first.
        /// </summary>
        public virtual bool IsDead => _character.IsDead;
        public virtual bool IsActive => _selector.RootTr.gameObject.activeInHierarchy;

        public T GetDeathState<T>() {
            return GetState<T>(DEFAULT_DEATH_STATE_NAME);
        }

        public bool IsAttacking()
        {
            return _brain != null && _brain.IsAttacking();
        }

        /// <summary>
        /// Membership is keyed by the selector in the FighterSet singleton, and Count reports how
        /// many NPCs that set holds.
        /// </summary>
        public static class NpcInCombat {
            public static int Count => FighterSet.instance.NpcCount;

            internal static void Add(NpcCombatFSM npcCombatFsm) {
                FighterSet.instance.Add(npcCombatFsm._selector);
            }

            internal static void Remove(NpcCombatFSM npcCombatFsm) {
                FighterSet.instance.Remove(npcCombatFsm._selector);
            }
        }

        public Selector Selector => _selector;

        public override void Initialize(IState parent, Transform objectTr) {
            // The hierarchy is fixed: this component sits three levels under the NPC body, and
            // that body must have children named NpcSprite and Shadow.
            Transform npcBody = transform.parent.parent.parent;
            Transform npcSprite = npcBody.Find("NpcSprite");
            _clipAnimator = new SpriteClipAnimator(npcSprite.GetComponent<SpriteAnimator>(), animationsCollection);
            _selector = new Selector(npcBody, npcSprite, npcBody.Find("Shadow"), true);
            _selector.HitReceiver.Configure(this, _selector);
            // The hurt box stays disabled here and is enabled by PerformEnter on each combat
            // entry.
            _selector.HitReceiver.Disable(false);
            _selector.Shadow.Configure(_selector, false);
            _selector.Feet.Configure(_selector);
            _selector.Feet.onOverlapWithCliff = OnOverlapWithCliff;
            _flashHandler = new FlashHandler(_selector.spriteTr.GetComponent<Renderer>(), Color.white);
            ConfigureHurtBoxTeam();
            // Electrocution and fire hurt states are optional; if States/HurtFire is missing, for
            // example, fire hits map to HurtInTheAir instead.
            var hurtElectrocutedStateName = transform.Find("States/HurtElectrocuted") ? "HurtElectrocuted" : "HurtInTheAir";
            var hurtFireStateName = transform.Find("States/HurtFire") ? "HurtFire" : "HurtInTheAir";
            var hurtStateDefinition = new HurtStatesDefinition("HurtInTheAir", "Hurt", DEFAULT_DEATH_STATE_NAME, "Grabbed", "Hurt", hurtElectrocutedStateName, hurtFireStateName);
            _hitHandler = new HitHandler(this, _selector, hurtStateDefinition);
            // The events are bound to _npcFsm here, which works only because _selector was built
            // above.
            _hitEvent.SetProperties(_npcFsm);
            _grabThrownEvent.SetProperties(_npcFsm, _selector);
            _deathEvent.SetProperties(_npcFsm);
            StartAnimationEventListeners();
            base.Initialize(parent, objectTr);
            // The seeker comes from an ancestor and the target detector from a descendant; both go
            // to the child states along with the selector, animator and step event.
            Seeker seeker = GetComponentInParent<Seeker>();
            global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector targetDetector = GetComponentInChildren<global::Assets.Game.NonPlayableCharacters.Scripts.Combat.TargetDetector>();
            this.ConfigureHierarchy(_selector, _clipAnimator, _stepEvent, seeker, targetDetector);
            // The flag is set only after this check and after StartAnimationEventListeners, so
            // both see false on the first call and are skipped on every later call.
            if (!_alreadyInitialized) {
                OneTimeInitializer(parent, objectTr);
            }
            _alreadyInitialized = true;
        }

        /// <summary>
        /// Replaces the brain and pushes the new one into the child states.
        /// </summary>
        public void OverrideBrain(INpcCombatBrain newBrain) {
            _brain = newBrain;
            this.ConfigureHierarchy(_brain);
        }

        protected virtual void OneTimeInitializer(IState parent, Transform objectTr) { }

        public void Configure(GameCharacter dependency) {
            _character = dependency;
            ConfigureHurtBoxTeam();
        }

        /// <summary>
        /// Called from both Configure and Initialize, and returns early until both the selector and
        /// the character exist, so either call order ends with the hurt box on the character's
        /// combat team.
        /// </summary>
        private void ConfigureHurtBoxTeam() {
            if (_selector == null || !_character) {
                return;
            }
            _selector.HitReceiver.team = _character.combatTeam;
        }

        private void OnDestroy() {
            NpcInCombat.Remove(this);
            onDestroyCallback?.Invoke();
        }

        /// <summary>
        /// Deactivating the NPC also takes it out of the fighter set; PerformEnter or Resurrect
        /// adds it back.
        /// </summary>
        private void OnDisable() {
            NpcInCombat.Remove(this);
        }

        private void StartAnimationEventListeners() {
            if (_alreadyInitialized) {
                return;
            }
            // Only Step triggers act, and only while this machine is active; the float value
            // becomes the step's horizontal offset.
            _clipAnimator.AddTriggerListener((frame, stringValue, intValue, floatValue) => {
                if (!Active || stringValue != STEP_TRIGGER_KEY) {
                    return;
                }
                BroadcastStep(floatValue);
            });
        }

        void OnOverlapWithCliff(Collider2D cliffCollider) {
            // The cliff collider travels to the FallingInCliff state inside the data bundle.
            SetCurrentState("FallingInCliff", DataBundle.Create().PutObject(cliffCollider));
        }

        /// <summary>
        /// Order matters here: the NPC is registered, made hittable and has its sprite and hurt box
        /// positions reset before the parent is told and the initial state starts.
        /// </summary>
        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            NpcInCombat.Add(this);
            _selector.HitReceiver.Enable();
            _selector.ResetSpritePosition();
            _selector.ResetHurtBoxPosition();
            _npcFsm.TriggerMessage(Messages.OnEnteredCombat);
            SetCurrentState(initialStateName);
        }

        public override void PerformExit() {
            base.PerformExit();
            NpcInCombat.Remove(this);
        }

        protected override void ExtendedUpdate() {
            base.ExtendedUpdate();
            // Advances any running flash by the frame time.
            _flashHandler.Update(Time.deltaTime);
        }

        public override void PerformFixedUpdate() {
            base.PerformFixedUpdate();
            _selector.Modifiers.FixedUpdate();
        }

        /// <summary>
        /// Bypasses the hit handler and the death state. Life is emptied, the hurt box disabled and
        /// the whole NPC deactivated, then the death and death-completed events and messages all go
        /// out at once. Deactivation also triggers OnDisable, which removes the NPC from the
        /// fighter set a second time.
        /// </summary>
        public void InstantKill() {
            NpcInCombat.Remove(this);
            _selector.Character.RemoveAllLifePoints();
            _selector.HitReceiver.Disable(true);
            _selector.RootTr.gameObject.SetActive(false);
            NotifyDeadToObservers();
            BroadcastEnemyDead();
            EventQueue.instance.NotifyEvent("NPC_DEAD_COMPLETED", _deathEvent);
            _npcFsm.TriggerMessage(Messages.OnDeadCompleted);
        }

        /// <summary>
        /// Re-registers the NPC, restores its depth and hurt box position, clears modifiers and the
        /// damage tally, and stops any flash. It then unsets the current state so the next entry
        /// starts from scratch.
        /// </summary>
        public virtual void Resurrect() {
            NpcInCombat.Add(this);
            _selector.RestoreDepthPosition();
            _selector.ResetHurtBoxPosition();
            _selector.Modifiers.Reset();
            _damageAfterDead = 0;
            _npcFsm.TriggerMessage(Messages.OnSpawned);
            _flashHandler.Stop();
            UnsetCurrentState();
        }

        public virtual HitResult OnHit(HitDescriptor hit) {
            // Captured before the hit handler runs, so death is announced only once. When the
            // handler reports deathAfterHit for a living NPC, OnDead, NPC_DEAD and the death sound
            // go out. Any later hit that reports it again finds alreadyDead true and sends none of
            // them.
            bool alreadyDead = IsDead;
            HitResult result = _hitHandler.OnHit(hit);
            if (result.success) {
                NotifyHitToObservers(hit);
                BroadcastHit(ref hit);
                _damageAfterDead += hit.damage;
                if (ShouldSpawnBones(ref hit)) {
                    Feedback.ShakeCamera(20, 12, 0.1f, 0.5f);
                    var position = _selector.Position;
                    InstantKill();
                    AudioService.PlaySound("SFX_CarExplosion_Far");
                    Game.Combat.Selectors.Pools.BoneParticles.SpawnOne(position, hit.direction);
                    return result;
                }
                // Strong hits flash the sprite for 0.1 seconds, and a positive hitPauseTime pauses
                // the selector; a zero or negative value leaves it running.
                if (hit.isStrong) {
                    _flashHandler.Flash(0.1f);
                }
                if (hit.hitPauseTime > 0) {
                    _selector.PerformPause(hit.hitPauseTime);
                }
                // Each sound uses the configured event when it is valid and otherwise the named
                // default; a grabbed NPC gets the grab hit sound instead of the normal one.
                if (_selector.IsGrabbed) {
                    AudioService.PlaySound((onGrabbedHitSound.soundAssetEvent.IsValid() ? onGrabbedHitSound.soundAssetEvent.Name : "SFX_Grab_Hit"), _selector.gameObject);
                }          
                else {
                    AudioService.PlaySound((onHitSound.soundAssetEvent.IsValid() ? onHitSound.soundAssetEvent.Name : "SFX_Punch"), _selector.gameObject);
                }
            }
            // This check sits outside the success branch, so a result with deathAfterHit but no
            // success still removes the NPC and sends the death notifications.
            if (!alreadyDead && result.deathAfterHit) {
                NpcInCombat.Remove(this);
                NotifyDeadToObservers();
                BroadcastEnemyDead();
                AudioService.PlaySound((onDeadSound.soundAssetEvent.IsValid() ? onDeadSound.soundAssetEvent.Name : "SFX_Death_Human_Male"), _selector.gameObject);
            }
            return result;
        }

        /// <summary>
        /// A grab is refused while the NPC is in the air, on the ground or invulnerable; otherwise
        /// it enters Grabbed with the grabber in the bundle and reports true.
        /// </summary>
        public virtual bool OnGrab(IGrabber grabber) {
            if (_selector.IsInAir || _selector.IsInGround || _selector.IsInvulnerable()) {
                return false;
            }
            SetCurrentState("Grabbed", DataBundle.Create().PutObject(grabber));
            return true;
        }

        /// <summary>
        /// The throw enters Thrown with the attack force, then damages the character directly
        /// rather than through the hit handler; the result of that damage decides between the death
        /// path and the hit path.
        /// </summary>
        public virtual void OnGrabThrow(HitDescriptor thrownDescriptor) {
            _hitHandler.OnGrabThrown();
            var dataBundle = DataBundle.Create().PutVector3(thrownDescriptor.attackForce);
            stateMachine.SetCurrentState("Thrown", dataBundle);
            _character.Damage(thrownDescriptor.damage);
            BroadcastGrabThrown(thrownDescriptor.damage);
            if (_character.IsDead) {
                BroadcastEnemyDead();
                NotifyDeadToObservers();
                AudioService.PlaySound((onDeadSound.soundAssetEvent.IsValid() ? onDeadSound.soundAssetEvent.Name : "SFX_Death_Human_Male"), _selector.gameObject);
            }
            else {
                NotifyHitToObservers(thrownDescriptor);
                BroadcastHit(ref thrownDescriptor);
            }
        }

        /// <summary>
        /// Only a Grabbed NPC goes back to Idle on release; in any other state the call does
        /// nothing.
        /// </summary>
        public virtual void OnRelease() {
            if (currentStateName.Equals("Grabbed")) {
                stateMachine.SetCurrentState("Idle");
            }
        }

        void NotifyHitToObservers(HitDescriptor hit) {
            onHit?.Invoke(hit);
            _npcFsm.TriggerMessage(Messages.OnHit);
        }

        void NotifyDeadToObservers() {
            _npcFsm.TriggerMessage(Messages.OnDead);
        }

        /// <summary>
        /// The hit event is sent through NotifyEvent, while the grab-throw event in
        /// BroadcastGrabThrown goes through NotifyEventAsync.
        /// </summary>
        internal void BroadcastHit(ref HitDescriptor hit) {
            _hitEvent.UpdateHitProperties(_selector, hit);
            EventQueue.instance.NotifyEvent("Npc_Received_Hit", _hitEvent);
        }

        internal void BroadcastGrabThrown(int damage) {
            _grabThrownEvent.UpdateGrabThrownProperties(damage);
            EventQueue.instance.NotifyEventAsync("Npc_Grab_Thrown", _grabThrownEvent);
        }

        private bool ShouldSpawnBones(ref HitDescriptor hit) {
            return false;
        }

        private void BroadcastEnemyDead() {
            EventQueue.instance.NotifyEvent("NPC_DEAD", _deathEvent);
        }

        bool IsRobot => enemyType == EnemyType.AIRS_Grabber || enemyType == EnemyType.AIRS_Hacksaw || enemyType == EnemyType.AIRS_Wrestler;
        public static readonly AlwaysFalseMeleeRequest alwaysFalseMeleeRequest = new AlwaysFalseMeleeRequest();

        void BroadcastStep(float deltaX) {
            AudioService.PlaySound(stepAudioEventName);
            // The step point is offset along the facing direction: at x 3 with deltaX 0.5 and
            // FacingDir -1, it lands at x 2.5.
            int direction = _selector.FacingDir;
            _stepEvent.SetProperties(transform.position + Vector3.right * deltaX * direction, direction, _selector.Character);
            EventQueue.instance.NotifyEvent("Character_Step", _stepEvent);
        }

        /// <summary>
        /// Only a BattleCircleBrain builds attack requests. Any other brain, or none, yields the
        /// shared alwaysFalseMeleeRequest, whose Valid is false, Weight is -1 and Execute does
        /// nothing.
        /// </summary>
        public IAttack GetRequestForAttack(BattleGrid targetGrid) {
            var battleCircleBrain = _brain as BattleCircleBrain;
            if (battleCircleBrain != null) {
                return battleCircleBrain.GetRequestForAttack(targetGrid);
            }            
            return alwaysFalseMeleeRequest;
        }
        public class AlwaysFalseMeleeRequest : IAttack {
            public bool Valid => false;

            public int Weight => -1;

            public void Execute() { }
        }
        public static class Animations {
            public const string FALLING = "Falling";
            public const string LAND = "Land";
            public const string RUNNING = "Run";
        }

        /// <summary>
        /// String state names used with SetCurrentState; AppearFromTop and AppearRunning hold the
        /// names EntranceFromTop and EntranceRunning.
        /// </summary>
        public static class States {
            public const string SeekingTarget = "SeekingTarget";
            public const string SeekingTargetInRadius = "SeekingTargetInRadius";
            public const string Idle = "Idle";
            public const string Thrown = "Thrown";
            public const string Hurt = "Hurt";
            public const string Dead = "Dead";
            public const string GetUp = "GetUp";
            public const string InGround = "InGround";
            public const string HurtInTheAir = "HurtInTheAir";
            public const string HurtElectrocuted = "HurtElectrocuted";
            public const string HurtFire = "HurtFire";
            public const string PlayAnimation = "PlayAnimation";
            public const string Spawning = "Spawning";
            public const string FallingInCliff = "FallingInCliff";
            public const string Wait = "Wait";
            public const string Handled = "Handled";
            public const string AppearFromTop = "EntranceFromTop";
            public const string AppearRunning = "EntranceRunning";

            public static class Grabbed {
                public const string Name = "Grabbed";
                public const string Idle = "Idle";
                public const string Hurt = "Hurt";
            }
        }
    }
}
