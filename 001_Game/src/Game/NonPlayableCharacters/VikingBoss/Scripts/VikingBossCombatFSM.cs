/*
 * Specialises the NPC combat state machine for the Viking boss. Initialize wraps the inherited hit
 * handler in a VikingBossHitHandler, builds a Brain, attaches trail, floor-breaking, rock and
 * dwarf objects, and routes animation triggers to camera shake and Brain sounds. OnHit filters
 * each incoming hit by its type, the current state and the fury level before base handling, and
 * turns some strong hits into counter attacks. Updates, releases, resurrection and dwarf events
 * are passed on to the Brain, which chooses the next state.
 */
using Game.Combat.Common.Extensions;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Grabbing;
using Game.NonPlayableCharacters.Scripts;
using Game.NonPlayableCharacters.VikingBoss;
using Game.NonPlayableCharacters.VikingBoss.BreaksFloor;
using Game.NonPlayableCharacters.VikingBoss.Dwarf.Scripts;
using Game.NonPlayableCharacters.VikingBoss.Scripts;
using Game.NonPlayableCharacters.VikingBoss.Scripts.Rocks;
using Game.NonPlayableCharacters.VikingBoss.Scripts.States;
using Game.Scripts.Components.GhostSprite;
using NonPlayableCharacters;
using NonPlayableCharacters.Combat;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;
using Assets.Game.NonPlayableCharacters.Scripts.Combat;
using Game.Combat;
using Game.Combat.Common;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts
{
    public class VikingBossCombatFsm : NpcCombatFSM, IDwarfShooter
    {
        public GameObject ghostTrailPrefab;
        public GameObject floorBreakingPrefab;

        public BoxCollider2D meleeHitBoxChecker;
        /// <summary>
        /// Looked up, initialised and hidden in Initialize only while unset; later calls keep the
        /// same instance.
        /// </summary>
        public Game.NonPlayableCharacters.VikingBoss.Dwarf.Scripts.Dwarf dwarf { get; private set; }

        /// <summary>
        /// The position of the ShotDwarfPoint child, which Initialize looks up.
        /// </summary>
        public Vector3 RecoverPoint => this._dwarfShootingPoint.position;

        /// <summary>
        /// Holds the action returned by the most recent AddTriggerListener call.
        /// </summary>
        private System.Action _unsubscribeFromAnimationTrigger;
        /// <summary>
        /// Ensures the state-machine callbacks are registered on the first Initialize only.
        /// </summary>
        private bool _initializedAlready = false;

        private RockShot _rockShot;
        private Transform _dwarfShootingPoint;
        private GhostTrail _ghostTrail;
        private FloorBreakingEffect _floorBreaking;

        private const string MELEE_HIT_GROUND_EVENT_KEY = "MeleeHitGround";

        /// <summary>
        /// This can run more than once. Objects that are already present are reused, but a new
        /// Brain is built each time, so fury starts again at 0.
        /// </summary>
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);

            var pathFinding = GetComponentInParent<Pathfinding.Seeker>();
            var targetDetector = GetComponentInChildren<TargetDetector>();

            if (!_ghostTrail)
            {
                _ghostTrail = Instantiate(this.ghostTrailPrefab).GetComponent<GhostTrail>();
            }

            _ghostTrail.gameObject.name = "VikingGhostTrail";
            this._selector.SetGhostTrail(this._ghostTrail);
            this.stepAudioEventName = "SFX_Footsteps_VikingsBoss";

            if (!_floorBreaking)
            {
                _floorBreaking = Instantiate(this.floorBreakingPrefab).GetComponent<FloorBreakingEffect>();
            }

            // The wrapper is built from the current _hitHandler before it replaces that field, and
            // the Brain and the wrapper end up holding references to each other.
            var visualHitHandler = new VikingBossHitHandler(_hitHandler, _clipAnimator, _selector, this);
            var brain = new Brain(this, _selector, targetDetector, visualHitHandler, meleeHitBoxChecker);

            _hitHandler = visualHitHandler;
            _brain = brain;
            visualHitHandler.brain = brain;

            _dwarfShootingPoint = this.transform.Find("ShotDwarfPoint");
            
            // The action saved from the previous subscription is invoked before a new listener is
            // added.
            _unsubscribeFromAnimationTrigger?.Invoke();
            _unsubscribeFromAnimationTrigger = _clipAnimator.AddTriggerListener((frame, stringValue, intValue, floatValue) =>
            {
                // Triggers that arrive while the FSM is inactive produce no shake and no sound.
                if(!Active)
                    return;
                
                if (stringValue == STEP_TRIGGER_KEY)
                {
                    // Footsteps give a light shake; a melee blow on the ground gives a much
                    // stronger and longer one.
                    Game.Combat.Feedback.ShakeCamera(5,5,.25f,.05f);
                }
                if (stringValue == MELEE_HIT_GROUND_EVENT_KEY)
                {
                    Game.Combat.Feedback.ShakeCamera(50,10,.1f,2f);
                }

                // Every trigger string goes to the Brain, which ignores strings it has no sound
                // for.
                brain.CheckIfNeedToPlaySound(stringValue);
            });

            if (!_initializedAlready)
            {
                stateMachine.AddCallbackForStateStarted("CradleDwarf", OnCradleDwarf);
                stateMachine.AddCallbackForStateStarted("InGround", this.InGround);
                stateMachine.AddCallbackForStateCompleted("InGround", this.ExitInGround);
                _initializedAlready = true;
            }

            // The Brain is cast back from the field it was just stored in.
            this.ConfigureHierarchy(this._brain as Brain, pathFinding);
            this.ConfigureHierarchy(_floorBreaking);
            
            if (!_rockShot)
            {
                _rockShot = this.transform.Find("RockShot").GetComponent<RockShot>();
                this.ConfigureHierarchy(_rockShot);
            }

            // The dwarf is found, bound to this shooter, hidden and configured only while the
            // property is unset.
            if (!dwarf)
            {
                this.dwarf = this.transform.Find("Dwarf").GetComponent<Game.NonPlayableCharacters.VikingBoss.Dwarf.Scripts.Dwarf>();
                this.dwarf.Init(this);
                this.dwarf.gameObject.SetActive(false);
                this.ConfigureHierarchy(this.dwarf);   
            }
        }

        protected override void OneTimeInitializer(IState parent, Transform objectTr)
        {
            // Only the death message is acted on; OnMessage ignores every other key.
            base.OneTimeInitializer(parent, objectTr);
            ((NpcFSM)this._selector.RootStateMachine).StartListenMessages(OnMessage);
        }

        private static void OnMessage(string key)
        {
            if (key != "OnDead")
                return;

            AudioService.PlaySound("SFX_Vikings_Boss_Death");
        }

        private void OnCradleDwarf()
        {
            ((Brain)this._brain).CheckIfNeedToPlaySound(Brain.ON_DWARF_PICKED_EVENT);
        }

        private void InGround()
        {
            // While down, the boss cannot be hurt, but its hit receiver stays enabled so hits
            // still arrive; leaving InGround clears the invulnerability.
            _selector.SetInvulnerable(true);
            _selector.HitReceiver.Enable();
        }

        private void ExitInGround(StateExitResult result) { _selector.SetInvulnerable(false); }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // The Brain's Update, which runs its charge and melee timers, is driven from here
            // after the base update.
            this._brain.Update();
        }

        public void OnStartCrying()
        {
            ((Brain)this._brain).OnDwarfIsCrying();
        }
        
        public void OnRecoverPointReached()
        {
             ((Brain)this._brain).OnDwarfCatchAfterThrow();
        }

        private void OnDrawGizmosSelected()
        {
            _brain?.DrawGizmosSelected();
        }

        public override void OnRelease()
        {
            // Only a release from the Grabbed state leads to a new decision.
            if (!this.currentStateName.Equals("Grabbed")) return;

            this._brain.OnBeReleased();
        }

        public override bool OnGrab(IGrabber grabber)
        {
            // Always refuses the grab.
            return false;
        }

        public override void Resurrect()
        {
            base.Resurrect();
            ((Brain)this._brain).OnResurrected();
        }

        public override HitResult OnHit(HitDescriptor hit)
        {
            // The rules below apply in order, and an early return skips the rest; wall and special
            // hits bypass all of them.
            if (hit.type == HitDescriptor.Type.WALL || hit.isSpecial)
            {
                return base.OnHit(hit);
            }

            if (this.currentStateName.Equals("HurtInTheAir"))
            {
                return HitResult.False;
            }

            // Bullets, and every hit at fury level 2, deal no damage unless the boss is in
            // InGround or CradleDwarf.
            if (hit.type == HitDescriptor.Type.BULLET || ((Brain)_brain).CurrentFuryLevel == 2)
            {
                if (!this.currentStateName.Equals("InGround")
                    && !this.currentStateName.Equals("CradleDwarf"))
                {
                    hit.damage = 0;
                }
            }

            var viking = ((Brain)_brain);
            if (this.currentStateName.Equals("IncreaseFury"))
            {
                hit.damage = 0;
            }

            if (this.currentStateName.Equals("SpawnRocks"))
            {
                // While the boss spawns rocks, a hit is only registered and is reported as not
                // landing.
                _hitHandler.RegisterAttack(hit);
                return HitResult.False;
            }
            
            if (hit.isStrong)
            {
                if (this.currentStateName.Equals("Hurt")
                    || viking.IncreasingFury()
                    || viking.Charging()
                    || viking.InGround()
                    || viking.IsAttacking()
                    || viking.IsCradlingTheDwarf())
                {
                    // In these states a strong hit keeps its damage, but its push is reduced to
                    // (0.5, 0.5).
                    hit.attackForce = new Vector2(.5f, .5f);
                }
                else if(UnityEngine.Random.Range(0f,1f) > GetInvulnerableProbability())
                {
                    hit.damage = 0;
                    // A countered hit deals no damage, and the counter attack starts only if the
                    // handler reports that the hit would have affected the boss.
                    HitResult result = _hitHandler.HitWouldAffect(ref hit) ? HitResult.Hit : HitResult.False;

                    if (result.success)
                    {
                        viking.OnStrongHitWithoutBeingHurt(hit);
                    }

                    _hitHandler.RegisterAttack(hit);
                    return result;
                }
            }
            
            var ret = base.OnHit(hit);

            // Runs after the base handler and lets the Brain grant invulnerability from fury level
            // 1 while the boss is in Wait or Chase.
            viking.OnBeforeHit(hit);
            
            return ret;
        }

        private void OnDestroy()
        {
            // Only the two prefab instances created in Initialize are destroyed here; the rock
            // shot and the dwarf are children found under this transform.
            if (_ghostTrail)
            {
                Destroy(_ghostTrail);
            }
            this._ghostTrail = null;
            
            if (_floorBreaking)
            {
                Destroy(_floorBreaking);
            }
            this._floorBreaking = null;
        }

        private float GetInvulnerableProbability()
        {
            // Higher fury returns a larger value, which makes a counter rarer; the default case is
            // never reached because fury stays within 0 to 2.
            switch (((Brain)_brain).CurrentFuryLevel)
            {
                case 0:
                    return .5f;
                case 1:
                    return .7f;
                case 2:
                    return .85f;
                default:
                    return .5f;
            }

        }
    }
}
