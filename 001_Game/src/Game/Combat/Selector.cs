/*
 * Wraps a character's transform hierarchy so combat code can reach its parts through one object.
 * It finds the Sprite, Shadow, Feet and HitBoxes children, caches components lazily, and reads the
 * current state names of the root, Combat and Melee state machines to tell whether the character
 * is hurt, grabbed, idle and so on. Movement calls go to the Movement helper with speeds scaled by
 * Modifiers.Movement, and facing comes from the sign of the transform's x scale. Pauses, hurt-box
 * changes and melee weapon swaps also go through it, with a null weapon object standing in when no
 * weapon is held.
 */
using System;
using System.Collections;
using Entities.Services.Time;
using Game.Combat.Common;
using Game.Combat.Common.Scripts;
using Game.Combat.KungFuCircle;
using Game.Combat.MeleeWeapons;
using Game.Combat.Player;
using Game.Common;
using NonPlayableCharacters;
using Game.Scripts.Components;
using Game.Scripts.Components.GhostSprite;
using Game.Scripts.Components.SpriteAnimations;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat
{
    public class Selector
    {
        private tk2dSprite                _sprite;
        private SpriteRenderer            _spriteRenderer;
        private tk2dSpriteAnimator        _animator;
        private SpriteAnimator            _spriteAnimator;                  
        protected readonly Transform      _transform;
        private            Transform      _collidersTr;
        private readonly   Transform      _shadowTr;
        private readonly   Transform      _feetTr;
        private            HitReceiver    _hitReceiver;
        /// <summary>
        /// Filled once in the constructor; null when the sprite has no HitBoxes child.
        /// </summary>
        private readonly   BoxCollider2D[] _hitBoxes;

        private readonly Vector3                          _hurtBoxInitialPosition;
        private readonly Vector2                          _hurtBoxInitialSize;
        private readonly CombatShadow                     _combatShadow;
        protected        StateMachineMB                 _rootFSM;
        private          StateMachineMB                 _combatFSM;
        private          StateMachineMB                 _melee;
        public           Game.Combat.MeleeWeapons.IMeleeWeapon MeleeWeapon { get; private set; }
        public BattleGrid battleGrid { get; protected set; }


        /// <summary>
        /// spriteTr and shadowTr fall back to children named Sprite and Shadow. Feet is searched
        /// under the sprite first, then under the root transform.
        /// </summary>
        public Selector(Transform transform, Transform spriteTr, Transform shadowTr = null, bool isCharacter = false)
        {
            this._transform = transform;
            if (!spriteTr)
            {
                spriteTr = transform.Find("Sprite");
            }
            this.spriteTr = spriteTr;
            this._sprite = this.spriteTr.GetComponent<tk2dSprite>();
            this._spriteRenderer = this.spriteTr.GetComponent<SpriteRenderer>();
            this._shadowTr = shadowTr ? shadowTr : transform.Find("Shadow");
            this._combatShadow = this._shadowTr ? this._shadowTr.GetComponent<CombatShadow>() : null;
            this._feetTr = spriteTr.Find("Feet");
            if (!this._feetTr)
            {
                this._feetTr = transform.Find("Feet");
            }
            this._collidersTr = spriteTr.Find("HitBoxes");
            this._animator = null;
            this._hitReceiver = null;
            // Must come after _collidersTr is assigned, because LoadAllHitBoxes reads it.
            this._hitBoxes = this.LoadAllHitBoxes();
            this.PhysicBody = new PhysicBody(this);
            // Reading HitReceiver here also fills _hitReceiver, which the hurt-box methods and
            // SetInvulnerable use directly without the lazy lookup. With no hurt box, the initial
            // position falls back to the sprite's position and the size to zero.
            this._hurtBoxInitialPosition = this.HitReceiver ?
                this.HitReceiver.transform.localPosition :
                this.spriteTr.localPosition;
            this._hurtBoxInitialSize = this.HitReceiver ?
                this.HitReceiver.GetComponent<BoxCollider2D>().size :
                Vector2.zero;
            // Modifiers receives this Selector and calls back into it for the sprite tint, poison
            // hits and auto-move.
            this.Modifiers = new Modifiers(this);
            this.IsCharacter = isCharacter;
            // Starts with the null weapon so MeleeWeapon is not null after construction.
            this.MeleeWeapon = Game.Combat.MeleeWeapons.MeleeWeapon.NullWeapon;
        }

        #region Properties

        /**
         * [[ Important ]]
         *  We need to keep the Transform property with a different name to avoid conflicts with code using this monolith version
         */
        public  Transform    Transform  => _transform;
        public  GameObject   gameObject => Transform.gameObject;
        public  Transform    spriteTr   { get; }
        public  bool         IsCharacter{ get; private set; }
        /// <summary>
        /// Non-characters have combatTeam None, so whether they count as enemies depends on
        /// TeamRelations for that team.
        /// </summary>
        public  bool         IsEnemyOfThePlayer => HitBox.TeamRelations.AreEnemies(this.combatTeam, Team.Player);
        public  tk2dSprite   Sprite     => _sprite ?? (_sprite = this.spriteTr.GetComponent<tk2dSprite>());
        public  SpriteRenderer SpriteRenderer => 
            _spriteRenderer ?? (_spriteRenderer = this.spriteTr.GetComponent<SpriteRenderer>());

        /// <summary>
        /// Searches inactive children too, so a disabled hurt box is still found.
        /// </summary>
        public HitReceiver    HitReceiver     => _hitReceiver ?? (_hitReceiver = this.spriteTr.GetComponentInChildren<HitReceiver>(true));
        public tk2dSpriteAnimator Animator    => _animator ?? (_animator = this.spriteTr.GetComponent<tk2dSpriteAnimator>());
        public SpriteAnimator     SpriteAnimator => _spriteAnimator ?? (_spriteAnimator = this.spriteTr.GetComponent<SpriteAnimator>());
        public Transform          hitBoxesTr          => _collidersTr ?? (_collidersTr = this.spriteTr.Find("HitBoxes"));
        public CombatShadow       Shadow          => _combatShadow;
        public Feet               Feet            => this._feetTr?.GetComponent<Feet>();
        public Modifiers          Modifiers       { get; }
        /// <summary>
        /// The parent of the root state machine's transform, reached through RootStateMachine.
        /// </summary>
        public virtual Transform          RootTr => this.RootStateMachine.transform.parent;
        public virtual StateMachineMB     RootStateMachine
        {
            get
            {
                if (_rootFSM == null)
                {
                    // GetComponentInChildren checks the transform itself first, so a state machine
                    // on the root object wins over any in its children.
                    _rootFSM = this._transform.GetComponentInChildren<StateMachineMB>();
                }
                return _rootFSM;
            }
        }
        /// <summary>
        /// Uses Unity's bool conversion, so a missing or destroyed cached machine is looked up
        /// again. The fixed paths States/Combat and States/Combat/States/Melee must exist under the
        /// root state machine.
        /// </summary>
        public StateMachineMB CombatStateMachine => this._combatFSM ? this._combatFSM : (this._combatFSM = this.RootStateMachine.transform.Find("States/Combat").GetComponent<StateMachineMB>());
        public StateMachineMB MeleeStateMachine  => this._melee ? this._melee : (this._melee = this.RootStateMachine.transform.Find("States/Combat/States/Melee").GetComponent<MeleeFSM>());
       
        /// <summary>
        /// Mathf.Sign returns 1 for zero, so the result is always 1 or -1.
        /// </summary>
        public int    FacingDir    => (int)Mathf.Sign(this._transform.localScale.x);
        public BoxCollider2D[] AllHitBoxes => this._hitBoxes;
        /// <summary>
        /// Not cached: every read of combatTeam or IsDead repeats this parent search, which
        /// includes inactive objects.
        /// </summary>
        public GameCharacter Character => this.RootStateMachine.gameObject.GetComponentInParent<GameCharacter>(true);
        
        #region CombatStates
        /// <summary>
        /// Height in the air is the sprite's local y relative to the root, so ResetSpritePosition
        /// and TranslateInAirVertically change this state.
        /// </summary>
        public bool IsInAir                  => this.spriteTr.localPosition.y > 0f;
        public Team combatTeam               { get { return this.IsCharacter ? this.Character.combatTeam : Team.None; } }
        /// <summary>
        /// The hurt checks compare exact state names in the Combat machine and are false for
        /// non-characters.
        /// </summary>
        public   bool IsHurtInTheAir         => this.IsCharacter && this.CombatStateMachine.currentStateName == "HurtInTheAir";
        public   bool IsHurt                 => this.IsCharacter && (this.CombatStateMachine.currentStateName == "Hurt" || this.CombatStateMachine.currentStateName == "HurtElectrocuted");
        public virtual  bool IsPlayer        => false;
        public   bool IsHurtInAnyForm        => this.IsHurt || this.IsHurtInTheAir;
        public   bool IsFallingInCliff       => this.IsCharacter && this.CombatStateMachine.currentStateName == "FallingInCliff";
        public   bool IsIdleOrMoving
        {
            get
            {
                var currentStateName = this.MeleeStateMachine.currentStateName;
                return  currentStateName == "Idle" ||
                       currentStateName == "Walking" ||
                       currentStateName == "Running";
            }
        }
        /// <summary>
        /// Unlike the hurt checks, these do not test IsCharacter and read the Combat machine for
        /// any selector.
        /// </summary>
        public bool IsInGround         => this.CombatStateMachine.currentStateName == "InGround";
        public bool IsGrabbed          => this.CombatStateMachine.currentStateName == "Grabbed";
        public bool IsDead             => this.Character.IsDead;
        /// <summary>
        /// Example: a character in the Idle state whose sprite y is 0.5 counts as in the air, so
        /// CanMove is false.
        /// </summary>
        public bool CanMove            => !this.IsHurtInAnyForm && !this.IsDead && !this.IsInGround && !this.IsGrabbed && !this.IsInAir;
        #endregion
        
        public PhysicBody PhysicBody  { get; }
        public float      AirPosition => this.spriteTr.localPosition.y;
        
        public Vector3    Position => this.Transform.position;
        public GhostTrail GhostTrail { get; private set; }

        #endregion

        #region Public Methods

        public void SetGhostTrail(GhostTrail ghostTrail)
        {
            this.GhostTrail = ghostTrail;
        }

        /// <summary>
        /// fadeColor defaults to new Color(), with all four channels at zero.
        /// </summary>
        public void ToggleGhostTrail(bool status, float spawnInterval = 0.02f, Color fadeColor = new Color(), float spriteKeepTime = 0.2f, float spriteFadeTime = 0.3f)
        {
            // Does nothing until SetGhostTrail has supplied a trail that still exists.
            if (!this.GhostTrail)
                return;

            if (status)
            {
                this.GhostTrail.SpawnWith(this._spriteRenderer, spawnInterval, fadeColor, spriteKeepTime, spriteFadeTime);
            }
            else
            {
                this.GhostTrail.Deactivate();
            }
        }
        public void FaceTo(Transform target) => Facing.To(this._transform, target.position);
        public void FaceTo(Vector3 position) => Facing.To(this._transform, position);
        public void FaceTo(float faceDir) => Facing.ToDirection(this._transform, faceDir);
        public void FaceTo(int faceDir) => Facing.ToDirection(this._transform, faceDir);
        public bool IsFacing(Vector3 position)
        {
            var direction = Facing.GetRelativeFacingDir(this._transform, position);
            return direction != this.FacingDir;
        }
        public GameObject FindCollider(string name) => this._collidersTr.Find(name ?? "")?.gameObject;
        public BoxCollider2D FindColliderComponent(string name)
        {
            // Searches from the last hit box, so with duplicate names the later child is returned;
            // with no match the result is null.
            for(int i = this._hitBoxes.Length - 1; i >= 0; --i)
                if (this._hitBoxes[i].name == name)
                    return this._hitBoxes[i];

            return Array.Find(this._hitBoxes, collider => collider.name == name);
        }
        public  void DisableAllColliders()
        {
            // Deactivates the child GameObjects themselves, not only their colliders, and walks
            // hitBoxesTr directly instead of the cached array.
            for (int i = this.hitBoxesTr.childCount - 1; i >= 0; --i)
            {
                this.hitBoxesTr.GetChild(i).gameObject.SetActive(false);
            }
        }
        public void FlipFacingDir() => Facing.ToDirection(this._transform, -this._transform.localScale.x);
        public void ResetSpritePosition() => this.spriteTr.localPosition = Vector3.zero;
        public void MoveHurtBoxPosition(Vector3 newLocalPosition) => this._hitReceiver.transform.localPosition = newLocalPosition;
        public void ResizeHurtBox(Vector2 newSize) => this._hitReceiver.GetComponent<BoxCollider2D>().size = newSize;
        /// <summary>
        /// SendToBack and RestoreDepthPosition work as a pair, switching both the physics layer and
        /// the sorting layer of the sprite.
        /// </summary>
        public void SendToBack()
        {
            this.spriteTr.gameObject.layer = CombatLayers.SCENARIO_LAYER_INDEX;
            this._spriteRenderer.sortingLayerName = "Background";
        }
        public void RestoreDepthPosition()
        {
            this.spriteTr.gameObject.layer = CombatLayers.DEFAULT_INDEX;
            this._spriteRenderer.sortingLayerName = "Scenario";
        }
        /// <summary>
        /// Example: a speed of 4 after ModifyMovement(0.5) moves at 2. The returned value comes
        /// straight from Movement.MoveTo.
        /// </summary>
        public float MoveTo(Vector3 destinationPos, float speed, Movement.Restriction movementRestriction = Movement.Restriction.KeepInsideClosestLimits) => Movement.MoveTo(this.Transform, destinationPos, speed * this.Modifiers.Movement, movementRestriction);

        public float MoveTo(Transform target, Vector3 destinationPos, float speed, Movement.Restriction movementRestriction = Movement.Restriction.KeepInsideClosestLimits) => Movement.MoveTo(target, destinationPos, speed * this.Modifiers.Movement, movementRestriction);
        public bool  IsNear(Vector3 destinationPos, float nearDelta) => Movement.IsNear(this.Transform, destinationPos, nearDelta);
        /// <summary>
        /// Uses a fixed speed of 100 and skips the movement modifier.
        /// </summary>
        public void  Translate(Vector3 destinationPos) => Movement.MoveTo(this.Transform, destinationPos, 100f);
        public void  TranslateInAirVertically(float verticalPosition)
        {
            // localPosition returns a copy, so the changed value must be written back.
            var position = this.spriteTr.localPosition;
            position.y = verticalPosition;
            this.spriteTr.localPosition = position;
        }

        public void MoveHorizontallyToDirection(Vector2 horizontalMovement, float speed)
        {
            var finalSpeed = speed * this.Modifiers.Movement;
            Movement.MoveToDirection(_transform, horizontalMovement, finalSpeed, Movement.Restriction.KeepInsideClosestLimits);
        }
        
        public void MoveVerticallyToDirection(Vector2 verticalMovement, float speed, Movement.Restriction restriction = Movement.Restriction.KeepInsideClosestLimits)
        {
            var finalSpeed = speed * this.Modifiers.Movement;
            Movement.MoveToDirection(_transform, verticalMovement, finalSpeed, restriction);
        }

        public void MoveToDirection(Vector2 movement, Vector2 speed, Movement.Restriction restriction = Movement.Restriction.KeepInsideClosestLimits)
        {
            var finalSpeed = speed * this.Modifiers.Movement;
            Movement.MoveToDirection(_transform, movement, finalSpeed, restriction);
        }
        /// <summary>
        /// Restore the position and size captured in the constructor.
        /// </summary>
        public void ResetHurtBoxPosition() => this._hitReceiver.transform.localPosition = this._hurtBoxInitialPosition;
        public void ResetHurtBoxSize() => this._hitReceiver.GetComponent<BoxCollider2D>().size = this._hurtBoxInitialSize;
        public void PauseEntity()
        {
            // Pauses both the state machine and the sprite animator; ResumeEntity undoes both, so
            // the two calls go together.
            this.RootStateMachine.ManualPause();
            this.SpriteAnimator.Pause();
        }
        public void ResumeEntity()
        {
            this.RootStateMachine.ManualResume();
            this.SpriteAnimator.Resume();
        }
        public Coroutine PerformPause(float time = 0.05f, Action callback = null)
        {
            // Returns null without pausing when there is no root state machine. The coroutine runs
            // on that machine, so deactivating its GameObject stops it before ResumeEntity runs.
            if (!this.RootStateMachine)
                return null;

            return this.RootStateMachine.StartCoroutine(this.Pause(time, callback));
        }

        public void SetInvulnerable(bool status)
        {
            _hitReceiver.Invulnerable = status;
        }
        
        public bool IsInvulnerable()
        {
            return _hitReceiver.Invulnerable;
        }
        

        #endregion

        #region Private Methods

        private IEnumerator Pause(float time, Action callback)
        {
            this.PauseEntity();
            // WaitForSeconds uses scaled time, so the default 0.05 s pause lasts longer when
            // Time.timeScale is below 1.
            yield return new WaitForSeconds(time);
            this.ResumeEntity();
            callback?.Invoke();
        }
        private BoxCollider2D[] LoadAllHitBoxes()
        {
            // Returns null, not an empty array, when there is no HitBoxes child; a child without a
            // BoxCollider2D leaves a null entry.
            if (!this._collidersTr) return null;
            
            var length = this._collidersTr.childCount;
            var hitBoxes = new BoxCollider2D[length];
            for (var i = 0; i < length; ++i)
            {
                hitBoxes[i] = this._collidersTr.GetChild(i).GetComponent<BoxCollider2D>();
            }

            return hitBoxes;
        }
        
        #endregion

        #region Messages
        /// <summary>
        /// The message methods need the root state machine to be an NpcFSM, or the cast throws
        /// InvalidCastException. They are virtual and may be overridden.
        /// </summary>
        public virtual void StartListenMessages(NpcFSM.OnMessage messageListener)
        {
            ((NpcFSM)RootStateMachine).StartListenMessages(messageListener);
        }
        public virtual void StopListeningMessages(NpcFSM.OnMessage messageListener)
        {
            ((NpcFSM)RootStateMachine).StopListeningMessages(messageListener);
        }
        internal virtual void TriggerMessage(string message)
        {
            ((NpcFSM)RootStateMachine).TriggerMessage(message);
        }
        #endregion

        #region Melee Weapons

        public void SetMeleeWeapon(IMeleeWeapon newMeleeWeapon)
        {
            MeleeWeapon = newMeleeWeapon;
            newMeleeWeapon.AttachTo(this.spriteTr, this);
        }

        public void ReleaseMeleeWeapon()
        {
            MeleeWeapon.Detach();
            MeleeWeapon = Game.Combat.MeleeWeapons.MeleeWeapon.NullWeapon;
        }

        public void ThrowMeleeWeapon()
        {
            // Unlike ReleaseMeleeWeapon, this only drops the reference and does not call Detach on
            // the weapon.
            MeleeWeapon = Game.Combat.MeleeWeapons.MeleeWeapon.NullWeapon;
        }
        #endregion

    }
}
