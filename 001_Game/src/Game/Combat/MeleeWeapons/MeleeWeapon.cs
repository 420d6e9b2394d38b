/*
 * Drives a melee weapon through its life: lying on the ground, carried by a selector, swung on
 * foot or in the air, thrown, dropped and broken. Awake copies the inspector fields into one
 * Configuration object that all nine state objects share, builds those states and registers them
 * in an InlineFsm. Callers work it through the IMeleeWeapon calls. OnPicked hands the weapon to a
 * selector and AttachTo parents it and records the owner. OnIdle, OnWalking, OnAttack, OnAirAttack
 * and OnThrow switch state and place the weapon at an anchor point, and Detach drops it.
 * FixedUpdate ticks the current state, and the durability that OnHitSomething lowers decides
 * whether a dropped weapon lands broken.
 */
using System;
using AK.Wwise;
using Game.Combat.Common;
using Game.Combat.Common.Scripts;
using Game.Combat.MeleeWeapons.Scripts.States;
using Game.Common;
using Game.Scripts;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;
using Event = AK.Wwise.Event;
using Time = UnityEngine.Time;

namespace Game.Combat.MeleeWeapons
{
    public class MeleeWeapon : MonoBehaviour, IMeleeWeapon
    {
        #region Nested Classes
        /// <summary>
        /// These names are the state keys: each state is built with one of them, and every
        /// SetCurrentState call passes the same constants. Change a name here and both sides change
        /// together.
        /// </summary>
        public class States
        {
            public const string WAITING_TO_BE_PICKED = "WaitingToBePicked";
            public const string BROKEN = "Broken";
            public const string PICKED = "Picked";
            public const string IDLE = "Idle";
            public const string WALKING = "Walking";
            public const string ATTACKING = "Attacking";
            public const string AIR_ATTACKING = "AttackingInAir";
            public const string THROWN = "Thrown";
            public const string DETACHED = "Detached";
        }
        
        /// <summary>
        /// Awake builds one instance and passes it to every state, so the states read sprites,
        /// sounds and components from it and see owner changes made by MeleeWeapon at once. Its
        /// values are copied from the weapon's inspector fields only in Awake; assigning those
        /// fields later does not reach it.
        /// </summary>
        public class Configuration
        {
            public   MeleeWeapon weapon;
            
            public SpriteRenderer spriteRenderer;
            public GameObject gameObject;
            public Transform transform;
            
            public int damage = 3;
            public int throwDamage = 6;
            public int durability = 6;

            public Vector2 attackForce = new Vector2(0.5f, 0.3f);
            
            public Sprite pickableSprite;
            public Sprite idleSprite;
            public Sprite walkingSprite;

            public Sprite attackBackSprite1;
            public Sprite attackBackSprite2;
            
            public Sprite attackPreparationSprite1;
            public Sprite attackPreparationSprite2;
            public Sprite attackPreparationSprite3;
            public Sprite attackTransitionSprite;
            public Sprite attackPerformSprite;

            public Sprite airAttackPreparationSprite1;
            public Sprite airAttackPreparationSprite2;
            public Sprite airAttackPreparationSprite3;
            public Sprite airAttackPreparationSprite4;
            public Sprite airAttackPreparationSprite5;
            
            public Sprite airAttackTransitionSprite1;
            
            public Sprite airAttackPerformSprite1;
            public Sprite airAttackPerformSprite2;
            
            public Sprite airAttackBackSprite1;
            public Sprite airAttackBackSprite2;
            
            public Sprite brokenSprite;
        
            public Sprite thrownPreparationSprite1;
            public Sprite thrownPreparationSprite2;
            public Sprite thrownPreparationSprite3;
            public Sprite thrownPreparationSprite4;
            public Sprite thrownPerformedSprite;

            public Event attackTransitionEventSound;
            public Event hitEventSound;
            public Event breakSound;
            
            
            /// <summary>
            /// Set by AttachTo and cleared by Detach and by a releasing OnThrow. IsOwned and the
            /// drop launch in Detached depend on it.
            /// </summary>
            public Selector owner;
            public Selector selector;
        
            public bool IsOwned => owner != null;
            /// <summary>
            /// Mathf.Sign returns 1 for zero or positive input, so this is always 1 or -1;
            /// localScale.x = -2 gives -1.
            /// </summary>
            public int FacingDir => (int) Mathf.Sign(transform.localScale.x);
        }
        #endregion


        /// <summary>
        /// The phase of an attack that the caller reports. Together with a frame index, it picks
        /// the sprite in Attacking and AttackingInAir.
        /// </summary>
        public enum AttackPart
        {
            Preparation,
            Transition,
            Performed,
            Back
        }
        
        public enum ThrowPhase
        {
            Preparation,
            Performed
        }
        
        /// <summary>
        /// A single shared instance with no fields, returned by NullWeapon wherever no real weapon
        /// is held.
        /// </summary>
        private readonly static NullMeleeWeapon _nullMeleeWeapon = new NullMeleeWeapon();
        public static IMeleeWeapon NullWeapon => _nullMeleeWeapon;


        /// <summary>
        /// Awake copies most of these into Configuration, but OnHitSomething reads enemyDeadEvent
        /// and the sounds directly from here.
        /// </summary>
        public Event attackTransitionEventSound;
        public Event hitEventSound;
        public Event breakSound;
        public Event enemyDeadEvent;
        
        public Sprite pickableSprite;
        public Sprite idleSprite;
        public Sprite walkingSprite;
        
        public Sprite attackPreparationSprite1;
        public Sprite attackPreparationSprite2;
        public Sprite attackPreparationSprite3;
        public Sprite attackTransitionSprite;
        public Sprite attackBackSprite1;
        public Sprite attackBackSprite2;
        public Sprite attackPerformSprite;
        
        public Sprite airAttackPreparationSprite1;
        public Sprite airAttackPreparationSprite2;
        public Sprite airAttackPreparationSprite3;
        public Sprite airAttackPreparationSprite4;
        public Sprite airAttackPreparationSprite5;
        
        public Sprite airAttackTransitionSprite1;
        
        public Sprite airAttackPerformSprite1;
        public Sprite airAttackPerformSprite2;
        
        public Sprite airAttackBackSprite1;
        public Sprite airAttackBackSprite2;
        
        public Sprite brokenSprite;

        public Sprite thrownPreparationSprite1;
        public Sprite thrownPreparationSprite2;
        public Sprite thrownPreparationSprite3;
        public Sprite thrownPreparationSprite4;
        public Sprite thrownPerformedSprite;

        /// <summary>
        /// Damage, ThrowDamage and AttackForce read these fields directly rather than the
        /// Configuration copies. durability is the starting value that OnEnable restores.
        /// </summary>
        public int damage = 3;
        public int throwDamage = 6;
        public int durability = 6;
        public Vector2 attackForce = new Vector2(0.5f, 0.3f);

        /// <summary>
        /// Mirrors the current state name in each LateUpdate so it can be inspected.
        /// </summary>
        public string currentStateDebug;
        
        private InlineFsm _fsm;
        private Configuration _configuration;
        
        private Transform _tr;
        private SpriteRenderer _spriteRenderer;
        /// <summary>
        /// The last anchor point given by OnIdle, OnWalking, OnAttack, OnAirAttack, OnThrow or
        /// OnEvade. SetOffset positions the weapon relative to it.
        /// </summary>
        private Vector3 _anchorPoint;
        private int _currentDurability;

        private WaitingForPick _waitingForPickState;
        private Picked _pickedState;
        private Idle _idleState;
        private Walking _walkingState;
        private Attacking _attackingState;
        private Thrown _thrownState;
        private Detached _detachedState;
        private Broken _brokenState;
        private AttackingInAir _attackingInAir;

        private IZIndexAdjuster _zIndexAdjuster;
        
        public string Id { get; private set; }
        public bool IsPresent => true;
        public BoxCollider2D hitBox { get; private set; }
        public BoxCollider2D throwHitBox { get; private set; }

        public BoxCollider2D airAttackHitBox { get; private set; }

        public int Damage => damage;
        public int ThrowDamage => throwDamage;
        public Vector2 AttackForce => attackForce;

        /// <summary>
        /// OnHitSomething subtracts without clamping, so this can go below zero, and any value at
        /// or below zero counts as broken.
        /// </summary>
        public bool IsBroken => _currentDurability <= 0;

        /// <summary>
        /// The sprite renderer is looked up first because the three hit boxes are found among its
        /// children and the selector uses its transform. Transform.Find returns null for a missing
        /// child, so GetComponent then throws. Id takes the object's name as it is at Awake.
        /// </summary>
        private void Awake()
        {
            _tr = transform;

            _spriteRenderer = GetComponentInChildren<SpriteRenderer>();

            var sr = _spriteRenderer.transform;
            
            hitBox = sr.Find("HitBox").GetComponent<BoxCollider2D>();
            throwHitBox = sr.Find("ThrowHitBox").GetComponent<BoxCollider2D>();
            airAttackHitBox = sr.Find("AirAttackHitBox").GetComponent<BoxCollider2D>();
            
            Id = name;
            
            _zIndexAdjuster = GetComponent<IZIndexAdjuster>();
            
            _configuration = new Configuration
            {
                weapon = this,
                gameObject = gameObject,
                transform = transform,
                damage = damage,
                throwDamage = throwDamage,
                durability = durability,
                attackForce = attackForce,
                pickableSprite = pickableSprite,
                idleSprite = idleSprite,
                walkingSprite = walkingSprite,
                attackPreparationSprite1 = attackPreparationSprite1,
                attackPreparationSprite2 = attackPreparationSprite2,
                attackPreparationSprite3 = attackPreparationSprite3,
                attackTransitionSprite = attackTransitionSprite,
                attackBackSprite1 = attackBackSprite1,
                attackBackSprite2 = attackBackSprite2,
                attackPerformSprite = attackPerformSprite,
                airAttackPreparationSprite1 = airAttackPreparationSprite1,
                airAttackPreparationSprite2 = airAttackPreparationSprite2,
                airAttackPreparationSprite3 = airAttackPreparationSprite3,
                airAttackPreparationSprite4 = airAttackPreparationSprite4,
                airAttackPreparationSprite5 = airAttackPreparationSprite5,
                
                airAttackTransitionSprite1 = airAttackTransitionSprite1,
                
                airAttackPerformSprite1 = airAttackPerformSprite1,
                airAttackPerformSprite2 = airAttackPerformSprite2,
                
                airAttackBackSprite1 = airAttackBackSprite1,
                airAttackBackSprite2 = airAttackBackSprite2,
                
                brokenSprite = brokenSprite,
                thrownPreparationSprite1 = thrownPreparationSprite1,
                thrownPreparationSprite2 = thrownPreparationSprite2,
                thrownPreparationSprite3 = thrownPreparationSprite3,
                thrownPreparationSprite4 = thrownPreparationSprite4,
                thrownPerformedSprite = thrownPerformedSprite,
                attackTransitionEventSound = attackTransitionEventSound,
                breakSound = breakSound,
                hitEventSound = hitEventSound,
                spriteRenderer = _spriteRenderer,
                selector = new Selector(_tr, _spriteRenderer.transform, _spriteRenderer.transform, false),
            };
            
            // WaitingForPick, Picked, Detached and Broken all receive the one PickableCollider so
            // that each can switch picking on or off.
            _fsm = new InlineFsm();

            var pickCollider = transform.Find("PickableCollider").GetComponent<BoxCollider2D>();
            
            _waitingForPickState = new WaitingForPick(_configuration, States.WAITING_TO_BE_PICKED, pickCollider);
            _pickedState = new Picked(_configuration, States.PICKED, pickCollider);
            _idleState = new Idle(_configuration, States.IDLE);
            _walkingState = new Walking(_configuration, States.WALKING);
            _attackingState = new Attacking(_configuration, States.ATTACKING);
            _detachedState = new Detached(_configuration, States.DETACHED, pickCollider);
            _brokenState = new Broken(_configuration, States.BROKEN, pickCollider);
            _thrownState = new Thrown(_configuration, States.THROWN);
            _attackingInAir = new AttackingInAir(_configuration, States.AIR_ATTACKING);
            
            _fsm.AddState(_waitingForPickState);
            _fsm.AddState(_pickedState);
            _fsm.AddState(_idleState);
            _fsm.AddState(_walkingState);
            _fsm.AddState(_attackingState);
            _fsm.AddState(_detachedState);
            _fsm.AddState(_brokenState);
            _fsm.AddState(_thrownState);
            _fsm.AddState(_attackingInAir);
        }

        /// <summary>
        /// Runs each time the object becomes active, for example after Broken deactivates it, so a
        /// reused weapon starts whole and waiting to be picked. When Picked.AttachTo reactivates an
        /// inactive weapon, this reset runs before AttachTo sets PICKED.
        /// </summary>
        private void OnEnable()
        {
            _currentDurability = durability;
            
            _fsm.SetCurrentState(States.WAITING_TO_BE_PICKED);
        }

        /// <summary>
        /// Keeps the weapon drawn one step above its owner (an owner at order 10 puts the weapon at
        /// 11), except while it is thrown.
        /// </summary>
        private void LateUpdate()
        {
            if (_configuration.owner != null && _fsm.CurrentState.Name != States.THROWN)
            {
                _spriteRenderer.sortingOrder = _configuration.owner.SpriteRenderer.sortingOrder  + 1;
            }

            if (_fsm.CurrentState != null)
            {
                currentStateDebug = _fsm.CurrentState.Name;
            }
        }
        
        /// <summary>
        /// Public so the state's fixed-step work, the Detached fall and the Broken blinking,
        /// advances only through this call.
        /// </summary>
        public void FixedUpdate()
        {
            _fsm.FixedUpdate();
        }

        /// <summary>
        /// With durability 6 and the default decrease of 1, the sixth hit reaches 0 and plays the
        /// break sound. Later hits go negative and play it again. The state does not change here;
        /// Detached picks Broken when the weapon lands.
        /// </summary>
        public void OnHitSomething(IMeleeWeapon.HitReceiverType hitReceiverType, bool targetBeatenAfterHit = false, int durabilityDecrease = 1)
        {
            _currentDurability -= durabilityDecrease;

            if (_currentDurability <= 0)
            {
                AudioService.PlaySound(breakSound, gameObject);
            }
            
            Feedback.SetInputVibration(2f, 2f, 0.2f, 0.2f);

            AudioService.PlaySound(targetBeatenAfterHit ? enemyDeadEvent : hitEventSound, gameObject);
        }

        /// <summary>
        /// A weapon that is already carried, flying, dropping or broken returns false. Only the
        /// waiting state lets it hand itself to the selector.
        /// </summary>
        public bool OnPicked(Selector selector)
        {
            if (_fsm.CurrentState != _waitingForPickState)
            {
                return false;
            }
            
            selector.SetMeleeWeapon(this);
    
            return true;
        }
        
        /// <summary>
        /// Positions the weapon relative to the stored anchor point, so it needs one of the
        /// anchor-setting calls first; the default is the zero vector.
        /// </summary>
        public void SetOffset(Vector3 offset)
        {
            _tr.localPosition = _anchorPoint + offset;
        }
        
        /// <summary>
        /// The owner is recorded and the z-index adjuster disabled before the state change.
        /// Reparenting runs before PICKED is set, so a reset that OnEnable triggers on reactivation
        /// is overwritten.
        /// </summary>
        public void AttachTo(Transform newParent, Selector selector)
        {
            _configuration.owner = selector;
            _zIndexAdjuster.Disable();
            
            _pickedState.AttachTo(newParent);
            _fsm.SetCurrentState(States.PICKED, true);
        }
        
        /// <summary>
        /// The state changes before the owner is cleared because Detached uses the owner's position
        /// and facing to launch the weapon. Clearing the owner first would make it hop opposite the
        /// weapon's own facing instead.
        /// </summary>
        public void Detach()
        {
            _tr.SetParent(null);
            
            _zIndexAdjuster.Enable();

            _fsm.SetCurrentState(States.DETACHED, true);

            _configuration.owner = null;
        }

        /// <summary>
        /// The anchor is stored so that later SetOffset calls work from it.
        /// </summary>
        public void OnIdle(Vector3 anchorPoint)
        {
            _anchorPoint = anchorPoint;
            _fsm.SetCurrentState(States.IDLE, true);
            _tr.localPosition = anchorPoint;
        }

        public void OnWalking(Vector3 anchorPoint)
        {
            _anchorPoint = anchorPoint;
            _fsm.SetCurrentState(States.WALKING, true);
            _tr.localPosition = anchorPoint;
        }

        public void Hide()
        {
            _configuration.spriteRenderer.enabled = false;
        }
        
        /// <summary>
        /// The state is switched first, then the sprite for this part and frame is chosen, and the
        /// weapon is placed at the anchor.
        /// </summary>
        public void OnAttack(Vector3 anchorPoint, AttackPart attackPart, int frame)
        {
            _fsm.SetCurrentState(States.ATTACKING);
            _attackingState.OnAttack(anchorPoint, attackPart, frame);
            
            _anchorPoint = anchorPoint;
            _tr.localPosition = anchorPoint;
        }

        public void OnAirAttack(Vector3 anchorPoint, AttackPart attackPart, int frame)
        {
            _fsm.SetCurrentState(States.AIR_ATTACKING);
            _attackingInAir.OnAttack(anchorPoint, attackPart, frame);
            
            _anchorPoint = anchorPoint;
            _tr.localPosition = anchorPoint;
        }

        /// <summary>
        /// While release is false, only the pose and position update. With release true, the owner
        /// is cleared and the z-index adjuster is re-enabled, so LateUpdate no longer ties the
        /// sorting to the former owner.
        /// </summary>
        public void OnThrow(Vector3 anchorPoint, ThrowPhase throwPhase, bool release, int frame)
        {
            _fsm.SetCurrentState(States.THROWN);
            _anchorPoint = anchorPoint;
            _tr.localPosition = anchorPoint;
            
            _thrownState.OnThrown(throwPhase, frame);
            
            if (!release)
            {
                return;
            }
            
            _zIndexAdjuster.Enable();
            _configuration.owner = null;

        }
        
        /// <summary>
        /// Evading uses the same handling as idling: store the anchor, enter IDLE and move to the
        /// anchor.
        /// </summary>
        public void OnEvade(Vector3 anchorPoint)
        {
            _anchorPoint = anchorPoint;
            _fsm.SetCurrentState(States.IDLE, true);
            _tr.localPosition = anchorPoint;
        }

        /// <summary>
        /// Each call generates a new attack id, so two calls yield two distinct attacks. The hit
        /// direction comes from the owner's facing, and the hit position is the centre of
        /// throwHitBox.
        /// </summary>
        public HitDescriptor GetHitDescriptorFor(Selector ownerSelector)
        {
            return new HitDescriptor(
                AttackRegistry.GenerateAttackId(Id),
                Damage,
                ownerSelector.FacingDir,
                true,
                true,
                ownerSelector.Transform,
                AttackForce,
                HitDescriptor.Type.MELEE_WEAPON,
                ownerSelector
            ) {  
                hitPauseTime = 0.3f,
                hitPosition = throwHitBox.bounds.center
            };
        }
    }    
}
