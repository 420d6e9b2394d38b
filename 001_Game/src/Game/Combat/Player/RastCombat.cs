/*
 * Runs the player's combat mode as a state machine whose children include separate melee and
 * shooting machines. Initialize builds the shared selector, animators, input wrappers and hit
 * handler, and OnStateAdded hands them to each state that can take them. PerformEnter and
 * PerformExit switch combat input, visibility, fighter registration and the mode events together.
 * Hits, grabs, cliff overlaps and get-up or recovery requests come in through the handler and
 * assistant interfaces and become state changes, while each update ticks modifiers, flashing and a
 * fallback that forces death.
 */
using System.Collections;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Common.Scripts;
using Game.Combat.Grabbing;
using Game.Combat.Player.Scripts.AutoHandled;
using Game.Common;
using Game.Scripts.Components;
using Game.Scripts.Components.ClipAnimators;
using Game.Scripts.Components.SpriteAnimations;
using Game.Scripts.Components.GhostSprite;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Player.Scripts.States;
using Game.Combat.Player.Scripts.Systems;
using static Game.Common.Materials.MaterialProperties;
using Game.Combat.Player.States;
using Game.Events;
using Outriders.Events;
using Event = Outriders.Events.Event;
using Land = Game.Events.Land;
using Game.Combat.KungFuCircle;
using FighterSet = Game.Combat.Common.Scripts.FighterSet;

namespace Game.Combat.Player
{
    public class RastCombat : StateMachineMB, IReceivedHitHandler, IGetUpAssistant, IHurtRecoverAssistant, IConfigurable<GameCharacter>
    {
        /// <summary>
        /// Event names shared through the global event queue; besides this class, the bullet, shot
        /// and shooting-machine code publish or listen to some of them.
        /// </summary>
        public static class Events
        {
            public const string ENTERED_COMBAT_MODE = "Entered_Combat_Mode";
            public const string EXITED_COMBAT_MODE = "Exited_Combat_Mode";
            public const string ON_HIT = "Player_Received_Hit";
            public const string LIFE_RECOVERED = "Player_Life_Recovered";
            public const string BULLET_PICKED = "Player_Bullet_Picked";
            public const string ENTERED_SHOOTING_MODE = "Entered_Shooting_Mode";
            public const string EXITED_SHOOTING_MODE = "Exited_Shooting_Mode";
            public const string SHOT_DONE = "Shot_Done";
            public const string BULLET_COUNT_CHANGED = "Player_Bullet_Count_Changed";
            public const string DEAD = "Player_Dead";
            public const string SPECIAL_ATTACK_CHARGE_UPDATED = "Special_Attack_Charge_Changed";
            public const string SPECIAL_ATTACK_PERFORMED = "Special_Attack_Performed";
            public const string SPECIAL_ATTACK_PERFORMED_NOT_FULLY_CHARGED = "Special_Attack_Performed_Not_Fully_Charged";
            public const string HIT_SUCCESS = "Player_Hit_An_Enemy";
            public const string PICKED_ITEM = "Player_Pick_An_Item";
        }

        /// <summary>
        /// Names passed to SetCurrentState; they must match the names the child states are
        /// registered under, as with the Melee and Shooting lookups after base.Initialize.
        /// </summary>
        public static class States
        {
            public const string IDLE = "Idle";
            public const string HURT = "Hurt";
            public const string GRABBED = "Grabbed";
            public const string RELEASED = "Released";
            public const string FALL_DOWN = "FallDown";
            public const string GET_UP = "GetUp";
            public const string MELEE = "Melee";
            public const string SHOOTING = "Shooting";
            public const string STATIC_SHOOTING = "StaticShooting";
            public const string DEAD = "Dead";
            public const string AUTO_HANDLED = "AutoHandled";
            public const string NEW_AIR_HURT = "HurtInTheAir";
            public const string ELECTROCUTED_HURT = "HurtElectrocuted";
            public const string FIRE_HURT = "HurtFire";
            public const string FALLING_IN_CLIFF = "FallingInCliff";
            public const string RECOVERING_AFTER_CLIFF_FALL = "RecoverAfterCliffFall";
        }

        public AnimationsCollection animationsLibrary;
        /// <summary>
        /// Instantiated once in Initialize; the copy is renamed, handed to the selector and also
        /// released in OnDestroy.
        /// </summary>
        public GameObject ghostTrailPrefab;
        /// <summary>
        /// When unset, the selector is built with no battle grid.
        /// </summary>
        public GameObject battleGridPrefab;
        
        private GhostTrail _ghostTrail;
        private BattleGrid _battleGrid;
        private FlashHandler _flashHandler;
        private DoubleStickHandler _horizontalStickHandler;
        private DoubleStickHandler _verticalStickHandler;
        public Game.Player.PlayerSelector _selector;
        private SpriteClipAnimator _clipAnimator;
        private InputWrapper _inputWrapper;
        private InputWrapperForGunFight _gunFightInput;
        private GameCharacter _character;
        private StateMachineMB _meleeFSM;
        private StateMachineMB _shootingFSM;
        /// <summary>
        /// Child machine to return to after getting up, set to the melee or shooting machine
        /// whenever the state being left is Melee or Shooting.
        /// </summary>
        private StateMachineMB _lastFocusedFSM;
        private HitHandler _hitHandler;
        /// <summary>
        /// Static, so one event object of each kind is shared by the states of every RastCombat
        /// instance.
        /// </summary>
        private static readonly Step _stepEvent = new Step();
        private static readonly Dodge _dodgeEvent = new Dodge();
        private static readonly Land _landEvent = new Land();
        /// <summary>
        /// One instance reused for every broadcast; BroadcastHit overwrites its properties before
        /// each notification.
        /// </summary>
        private readonly PlayerHit _hitEvent = new PlayerHit();
        private SpecialAttackLevel _specialAttackLevel;

        public SpecialAttackLevel specialAttackLevel => _specialAttackLevel;

        /// <summary>
        /// Stores the character, configures child components with it, then sets the hurt box team
        /// if the selector already exists.
        /// </summary>
        public void Configure(GameCharacter dependency)
        {
            _character = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
            ConfigureHurtBoxTeam();
        }

        /// <summary>
        /// Must run before PerformEnter: it creates every dependency the states and combat input
        /// use, and leaves the game object inactive until combat mode is entered.
        /// </summary>
        public override void Initialize(IState parent, Transform objectTr)
        {
            var characterTransform = transform;
            var spriteTransform = characterTransform.Find("Sprite");

            // The selector is built before any state is added, because OnStateAdded hands it to
            // each state during base.Initialize.
            // The circle its attackers take their slots in follows the player.
            if (battleGridPrefab && !_battleGrid)
                _battleGrid = Instantiate(battleGridPrefab, characterTransform.parent.parent).GetComponent<BattleGrid>();
            _selector = new Game.Player.PlayerSelector(characterTransform.parent.parent, spriteTransform, characterTransform.Find("Shadow"), _battleGrid);
            ConfigureHurtBoxTeam();

            _clipAnimator = new SpriteClipAnimator(spriteTransform.GetComponent<SpriteAnimator>(), animationsLibrary);
            _inputWrapper = new InputWrapper(Services.Input.InputService.HandlerForCombat);
            _gunFightInput = new InputWrapperForGunFight(Services.Input.InputService.HandlerForGunFight);
            _horizontalStickHandler = new DoubleStickHandler(DoubleStickHandler.Axi.HORIZONTAL);
            _verticalStickHandler = new DoubleStickHandler(DoubleStickHandler.Axi.VERTICAL);
            _specialAttackLevel = new SpecialAttackLevel();
            
            DisableCombatInput();
            _selector.HitReceiver.Configure(this, _selector);
            _lastFocusedFSM = _meleeFSM;

            // The clip animator, input wrappers, stick handlers and events that OnStateAdded
            // injects must already exist before this call.
            base.Initialize(parent, objectTr);

            // Looked up by name after the states are registered; the as casts give null if a child
            // under that name is not a StateMachineMB.
            _meleeFSM = machineStates["Melee"] as StateMachineMB;
            _shootingFSM = machineStates["Shooting"] as StateMachineMB;
            _selector.Shadow.Configure(_selector);
            _selector.Feet.Configure(_selector);
            _selector.Feet.onOverlapWithCliff = OnOverlapWithCliff;
            
            _flashHandler = new FlashHandler(_selector.spriteTr.GetComponent<Renderer>(), Color.white, null);
            
            var definition = new HurtStatesDefinition(
                throughAir: States.NEW_AIR_HURT,
                hurt: States.HURT,
                dead: States.DEAD,
                grabbed: string.Empty,
                grabbedHurt: string.Empty,
                electrocutedHurt: States.ELECTROCUTED_HURT,
                fireHurt:States.FIRE_HURT
            );

            _hitHandler = new HitHandler(this, _selector, definition);
            // Removing before adding keeps a single subscription if Initialize runs more than
            // once.
            _selector.Character.RemoveLifeRecoveredListener(OnLifeRecovered);
            _selector.Character.AddLifeRecoveredListener(OnLifeRecovered);

            // Created only the first time; later Initialize calls reuse the same trail.
            if (!_ghostTrail)
            {
                _ghostTrail = Instantiate(ghostTrailPrefab).GetComponent<GhostTrail>();
            }

            _ghostTrail.gameObject.name = "PlayerGhostTrail";
            _selector.SetGhostTrail(_ghostTrail);

            ComponentInjector.ConfigureHierarchy(this, _ghostTrail);
            ComponentInjector.ConfigureHierarchy(this, _specialAttackLevel);
            gameObject.SetActive(false);

            _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }

        /// <summary>
        /// Registers the selector again on re-enable only while this machine is active; OnDisable
        /// removes it unconditionally.
        /// </summary>
        private void OnEnable()
        {
            if (Active)
            {
                FighterSet.FighterSet.instance.Add(_selector);
            }
        }

        private void OnDisable()
        {
            FighterSet.FighterSet.instance.Remove(_selector);
        }

        /// <summary>
        /// The bundle's boolean decides only whether ENTERED_COMBAT_MODE is published; input,
        /// visibility and fighter registration are switched on regardless, and the machine starts
        /// in Melee.
        /// </summary>
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            var eventData = new Event(Events.ENTERED_COMBAT_MODE, null);
            if (bundle.GetBoolean())
            {
                EventQueue.instance.NotifyEvent(eventData);
            }
            
            EnableCombatInput();
            gameObject.SetActive(true);
            FighterSet.FighterSet.instance.Add(_selector);
            SetCurrentState(States.MELEE);
        }

        /// <summary>
        /// Publishes EXITED_COMBAT_MODE unconditionally, unlike the optional entry event, so
        /// listeners can see an exit without a matching entry.
        /// </summary>
        public override void PerformExit()
        {
            base.PerformExit();
            var eventData = new Event(Events.EXITED_COMBAT_MODE, null);
            EventQueue.instance.NotifyEvent(eventData);

            DisableCombatInput();
            _selector.ResetSpritePosition();
            _ghostTrail.Deactivate();
            
            FighterSet.FighterSet.instance.Remove(_selector);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Injects by capability: each IConfigurable interface a state implements gets the matching
        /// shared object, a state implementing several receives each, and states implementing none
        /// are left untouched.
        /// </summary>
        protected override void OnStateAdded(IState state)
        {
            if (state is IConfigurable<Selector> selectorReceiver)
            {
                selectorReceiver.Configure(_selector);
            }

            if (state is IConfigurable<Step> stepReceiver)
            {
                stepReceiver.Configure(_stepEvent);
            }

            if (state is IConfigurable<Dodge> dodgeReceiver)
            {
                dodgeReceiver.Configure(_dodgeEvent);
            }

            if (state is IConfigurable<Land> landReceiver)
            {
                landReceiver.Configure(_landEvent);
            }

            if (state is IConfigurable<IClipAnimator> clipAnimatorReceiver)
            {
                clipAnimatorReceiver.Configure(_clipAnimator);
            }

            if (state is IConfigurable<InputWrapper> inputReceiver)
            {
                inputReceiver.Configure(_inputWrapper);
            }

            if (state is IConfigurable<IGetUpAssistant> assistantReceiver)
            {
                assistantReceiver.Configure(this);
            }
            
            if (state is IConfigurable<IHurtRecoverAssistant> recoverAssistantReceiver)
            {
                recoverAssistantReceiver.Configure(this);
            }

            if (state is IConfigurable<InputWrapperForGunFight> gunFightInputReceiver)
            {
                gunFightInputReceiver.Configure(_gunFightInput);
            }

            if (state is IConfigurable<DoubleStickHandler> doubleStickReceiver)
            {
                // The same receiver is configured twice, horizontal handler first and vertical
                // second.
                doubleStickReceiver.Configure(_horizontalStickHandler);
                doubleStickReceiver.Configure(_verticalStickHandler);
            }
        }

        /// <summary>
        /// Runs before every transition; only leaving Melee or Shooting updates the remembered
        /// machine, so passing through hurt, grabbed or fall states keeps the last one.
        /// </summary>
        public override void OnBeforeStateChange(string currentState, string newState)
        {
            if (currentState == States.MELEE)
            {
                _lastFocusedFSM = _meleeFSM;
                return;
            }

            if (currentState.Equals(States.SHOOTING))
            {
                _lastFocusedFSM = _shootingFSM;
            }
        }

        /// <summary>
        /// Advances the flash started in OnHit by the frame's delta time.
        /// </summary>
        protected override void ExtendedUpdate()
        {
            base.ExtendedUpdate();
            _flashHandler.Update(Time.deltaTime);
        }

        /// <summary>
        /// Modifiers are ticked before the death fallback runs; scene limit lines are drawn only in
        /// debug mode.
        /// </summary>
        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _selector.Modifiers.Update();
            SafetyDeadCheck();
            
            if(debugMode)
            {
                DrawSceneLimits();
            }
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _selector.Modifiers.FixedUpdate();
        }

        /// <summary>
        /// Returns HitResult.False while inactive, while in FALL_DOWN, or when the character is
        /// dead, except that WALL hits still pass when dead; otherwise the hit handler decides and
        /// the side effects below follow only on success.
        /// </summary>
        public HitResult OnHit(HitDescriptor hit)
        {
            if (
                !Active 
                || (_character.IsDead && hit.type != HitDescriptor.Type.WALL) 
                || currentStateName == States.FALL_DOWN
            )
            {
                return HitResult.False;
            }

            var hitResult = _hitHandler.OnHit(hit);

            if (!hitResult.success)
            {
                return hitResult;
            }

            // On a successful hit any held melee weapon is dropped before listeners hear of the
            // hit.
            _selector.ReleaseMeleeWeapon();
            BroadcastHit(ref hit);

            if (hit.isStrong)
            {
                _flashHandler.Flash();
            }

            // A hitPauseTime of 0 or less requests no pause.
            if (hit.hitPauseTime > 0)
            {
                _selector.PerformPause(hit.hitPauseTime);
            }

            return hitResult;
        }

        private void BroadcastHit(ref HitDescriptor hit)
        {
            _hitEvent.SetProperties(_selector, hit);
            EventQueue.instance.NotifyEvent(Events.ON_HIT, _hitEvent);
        }

        /// <summary>
        /// Refuses while dead, hurt, airborne, already grabbed, on the ground or invulnerable;
        /// otherwise enters GRABBED with the grabber in the bundle and returns true.
        /// </summary>
        public bool OnGrab(IGrabber grabber)
        {
            if (_selector.IsDead || _selector.IsHurtInAnyForm || _selector.IsInAir || _selector.IsGrabbed || _selector.IsInGround || _selector.IsInvulnerable())
            {
                return false;
            }

            SetCurrentState(States.GRABBED, DataBundle.Create().PutObject(grabber));
            return true;
        }

        // ReSharper disable once UnusedParameter.Global
        public void OnGrabThrow(HitDescriptor thrownDescriptor)
        {
        }

        public void OnRelease()
        {
            SetCurrentState(States.MELEE, true);
        }

        /// <summary>
        /// Resets sprite, hurt box and physics, re-enables the hit receiver and refills health
        /// before forcing Melee, so the melee state starts with a living, fully restored character.
        /// </summary>
        public void Resurrect()
        {
            _selector.ResetSpritePosition();
            _selector.ResetHurtBoxPosition();
            _selector.PhysicBody.Reset();
            _selector.HitReceiver.Enable();
            _selector.Character.RestoreAllHealthPoints();
            
            SetCurrentState(States.MELEE, DataBundle.Create(), true);
        }

        /// <summary>
        /// Returns to whichever child machine was last left, Melee or Shooting, using its Name() as
        /// the state name.
        /// </summary>
        public void OnGotUp()
        {
            SetCurrentState(_lastFocusedFSM.Name());
        }

        /// <summary>
        /// A dead character cannot recover; otherwise Melee is entered with the string AirCombo in
        /// the bundle and true is returned.
        /// </summary>
        public bool OnRecoverRequest()
        {
            if (_character.IsDead)
            {
                return false;
            }

            SetCurrentState(States.MELEE, DataBundle.Create().PutString("AirCombo"));
            return true;
        }

        public void GoToAutoHandled(IHandler handler = null)
        {
            SetCurrentState(States.AUTO_HANDLED, DataBundle.Create().PutObject(handler));
        }

        /// <summary>
        /// A health recovery plays the pickup sound and blinks the sprite green.
        /// </summary>
        private void OnLifeRecovered()
        {
            AudioService.PlaySound("SFX_Pickup_Health");
            StartCoroutine(Blink());
        }

        /// <summary>
        /// Overlaps are ignored while recovering from a previous cliff fall, so that recovery is
        /// not restarted; otherwise the cliff collider is passed to FALLING_IN_CLIFF.
        /// </summary>
        private void OnOverlapWithCliff(Collider2D cliffCollider)
        {
            if (currentStateName == States.RECOVERING_AFTER_CLIFF_FALL)
            {
                return;
            }
            
            var bundle = DataBundle.Create().PutObject(cliffCollider);
            SetCurrentState(States.FALLING_IN_CLIFF, bundle);
        }
        
        /// <summary>
        /// Turns on the green colour override for 0.1 seconds; only the activation flag is reset
        /// afterwards, so the override colour stays green until something else sets it.
        /// </summary>
        private IEnumerator Blink()
        {
            // Renderer.material gives this renderer its own material instance, so the blink does
            // not change other sprites sharing the material.
            var material = _selector.SpriteRenderer.material;
            material.SetInt(CharacterMaterials.OverrideActivated, 1);
            material.SetColor(CharacterMaterials.ColorOverride,Color.green);
            yield return new WaitForSeconds(0.1f);
            material.SetInt(CharacterMaterials.OverrideActivated, 0);
        }

        private void EnableCombatInput()
        {
            _inputWrapper.handler.SetActiveState(true);
            _gunFightInput.handler.SetActiveState(true);
        }

        private void DisableCombatInput()
        {
            _inputWrapper.handler.SetActiveState(false);
            _gunFightInput.handler.SetActiveState(false);
        }

        /// <summary>
        /// Fallback run every update: a selector that is dead but not hurt in the air, on the
        /// ground, falling in a cliff or already in DEAD gets a one-damage hit fed straight to the
        /// hit handler, since OnHit returns False for a dead character hit by anything but WALL.
        /// </summary>
        private void SafetyDeadCheck()
        {
            if (
                _selector != null
                && _selector.IsDead 
                && !_selector.IsHurtInTheAir 
                && !_selector.IsInGround 
                && currentStateName != States.DEAD
                && !_selector.IsFallingInCliff
            )
            {
                Debug.Log("DAMAGE TO FORCE PLAYER DEAD " + currentStateName);
                var hit = HitDescriptor.HugeDamage(AttackRegistry.GenerateAttackId("Safety_Dead_Hit"), 1, _selector.Transform, HitDescriptor.Type.MELEE);
                hit.damage = 1;
                _hitHandler.OnHit(hit);
            }
        }

        /// <summary>
        /// Draws 40-unit red lines at the top and bottom limits and 40-unit green lines at the left
        /// and right limits, each centred on the player's position.
        /// </summary>
        private void DrawSceneLimits()
        {
            var position = _selector.Transform.position;
            var limits = SceneLimits.Get(position, position);
            
            Debug.DrawLine(new Vector3(position.x - 20, limits.top), new Vector3(position.x + 20, limits.top), Color.red);
            Debug.DrawLine(new Vector3(position.x - 20, limits.bottom), new Vector3(position.x + 20, limits.bottom), Color.red);
            Debug.DrawLine(new Vector3(limits.left, position.y + 20), new Vector3(limits.left, position.y - 20), Color.green);
            Debug.DrawLine(new Vector3(limits.right, position.y + 20), new Vector3(limits.right, position.y - 20), Color.green);
        }
        
        /// <summary>
        /// Ignored while the object is inactive in the hierarchy; the only trigger handled sets the
        /// melee weapon's offset to the trigger's vector.
        /// </summary>
        private void OnAnimationTrigger(ref TriggerCallback trigger)
        {
            if(!gameObject.activeInHierarchy) {
                return;
            }
            
            if (trigger.strValue != "MeleeWeapon_Adjust_Offset")
            {
                return;
            }

            _selector.MeleeWeapon.SetOffset(trigger.vector3Value);
        }
        
        /// <summary>
        /// Needs both the selector and the character; until both exist this does nothing, which is
        /// why Configure and Initialize each call it.
        /// </summary>
        private void ConfigureHurtBoxTeam()
        {
            if (_selector == null || !_character)
            {
                return;
            }

            _selector.HitReceiver.team = _character.combatTeam;
        }

        /// <summary>
        /// The trail and grid are instantiated outside this object's hierarchy, the trail at scene
        /// root and the grid under the grandparent, so destroying this object does not reach them;
        /// Destroy is called on the held components here.
        /// </summary>
        private void OnDestroy()
        {
            if (_ghostTrail)
            {
                Destroy(_ghostTrail);
            }

            if (_battleGrid)
            {
                Destroy(_battleGrid);
            }
        }
    }
}
