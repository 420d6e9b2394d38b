/*
 * Runs the player's airborne phase as a nested state machine. On entry it resets the physics body,
 * applies the horizontal speed carried in, an upward force and heavier gravity, and plays a jump
 * clip chosen by whether a melee weapon is held. Each update it checks, in order, for landing, an
 * attack already under way, a special attack and then button input, which picks a weapon, top-down
 * or plain attack child. Until an attack starts the player can still turn and can get one
 * horizontal push early in the jump. Child states receive this tree as their IComboCancelAction
 * and call OnComboCancelled to end their attack.
 */
using Game.Combat.Common.Extensions.StateMachineMB;
using System.Collections.Generic;
using Game.Combat.Common;
using Game.Combat.Player.Scripts.Systems;
using Game.Combat.Player.Scripts.Transitions;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.ComboSystem
{
    public class AirComboTree : StateMachineMB,
        IConfigurable<Selector>,
        IConfigurable<InputWrapper>,
        IConfigurable<IClipAnimator>,
        IConfigurable<SpecialAttackLevel>,
        IComboCancelAction,
        ICombo
    {
        public static class HorizontalForces
        {
            public const float NO_FORCE = 0f;
            
            public const float SHORT = 20f;
            public const float LONG = 30f;
        }
        
        public AttackDefinition attackDefinition;
        
        public GameObject fastAttack;
        public GameObject topDownAttack;
        public GameObject topDownKickAttack;
        public GameObject strongAttack;

        private Selector _selector;
        private InputWrapper _input;

        private const string LAND_STATE = "Land";
        private const string WEAPON_ATTACK_STATE = "WeaponAttack";

        /// <summary>
        /// _attacking blocks input, turning and the push once any attack starts. _appliedSpeed
        /// records that the single horizontal push is spent. _alreadyAttacked is set only by
        /// OnComboCancelled and stops CheckButton from running until the next PerformEnter.
        /// </summary>
        private bool _attacking, _appliedSpeed, _alreadyAttacked;
        private int _direction;
        /// <summary>
        /// Seconds counted by MoveHorizontal while not attacking; once past 0.15 the push window is
        /// closed.
        /// </summary>
        private float _timeSinceStarted;

        private IClipAnimator _clipAnimator;
        private IClip _clip;
        private IClip _withWeaponClip;

        /// <summary>
        /// A single event instance is reused for every landing, and its properties are overwritten
        /// before each notification.
        /// </summary>
        private readonly Events.Land _landEvent = new Events.Land();

        private AttackTriggers _attackTriggers;

        private ToSpecialAttack _toSpecialAttack;
        
        /// <summary>
        /// Must run before PerformEnter, which calls into _attackTriggers; the AttackTriggers
        /// instance is bound to this tree.
        /// </summary>
        public void Configure(Selector dependency)
        {
            _selector = dependency;
            _attackTriggers = new AttackTriggers(this);
            _toSpecialAttack.SetSelector(dependency as Game.Player.PlayerSelector);
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(SpecialAttackLevel dependency)
        {
            _toSpecialAttack.SetSpecialAttackLevel(dependency);
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(InputWrapper dependency)
        {
            _input = dependency;
            _toSpecialAttack.SetInputWrapper(dependency);
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        /// <summary>
        /// Needs attackDefinition already assigned, because its animationName selects the plain
        /// jump clip; the weapon jump clip is looked up by a fixed name.
        /// </summary>
        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clip = _clipAnimator.GetClipByName(attackDefinition.animationName);
            _withWeaponClip = _clipAnimator.GetClipByName("Weapon_Melee_Jump");
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        protected override void OnStateAdded(IState state)
        {
            base.OnStateAdded(state);

            // Children that accept an IComboCancelAction receive this tree, so they can call
            // OnComboCancelled to end their attack.
            if (state is IConfigurable<IComboCancelAction> configurableComboCancelAction)
            {
                configurableComboCancelAction.Configure(this);
            }
        }

        public void RegenerateAttackId()
        {
        }

        public Selector Selector => _selector;
        
        public IEnumerable<Player.AnimationTriggers.AnimationTrigger> AnimationTriggers => attackDefinition.animationTriggers;

        public void UpdateStrongHitValue(bool value)
        {
        }

        public void UpdatePauseOnHit(float value)
        {
        }

        public override void PerformEnter(DataBundle bundle)
        {
            // Any child state left from a previous jump is cleared before the base enter, so each
            // jump starts with no attack running.
            UnsetCurrentState();
            base.PerformEnter(bundle);
            
            // The bundle carries the take-off horizontal speed. A nonzero value such as -20 marks
            // the push as already used, so MoveHorizontal adds nothing; a value of 0 leaves one
            // push of 20 available.
            var xMovement = bundle.GetFloat();
            _attacking = false;
            _alreadyAttacked = false;
            _appliedSpeed = Mathf.Abs(xMovement) > 0f;
            _timeSinceStarted = 0f;

            // The body is reset first so that no earlier velocity mixes with the carried speed,
            // the upward force of 32 and the gravity override of 120.
            _selector.PhysicBody.Reset();
            _selector.PhysicBody.AddSpeed(new Vector2(xMovement, 0f));
            _attackTriggers.AddPhysicForce(new Vector3(0f, 32f, 0f));
            _attackTriggers.OverrideGravity(120f);

            _clipAnimator.PlayAnimation(_selector.MeleeWeapon.IsPresent ? _withWeaponClip : _clip);

            var preparationAnchor = _selector.spriteTr.Find("MeleeWeaponAnchors/Jumping/Preparation");
            _selector.MeleeWeapon.OnAirAttack(
                preparationAnchor.localPosition,
                Game.Combat.MeleeWeapons.MeleeWeapon.AttackPart.Preparation,
                1
            );

            AudioService.PlaySound("SFX_Whoosh");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();

            if (!Active) return;
            
            // The steps run in priority order: the Land state or a fresh landing ends the update,
            // a started attack blocks input, a special attack takes precedence over normal
            // attacks, and only then are buttons read.
            if (currentStateName.Equals(LAND_STATE)) return;
            if(CheckLanding()) return;
            if(_attacking) return;
            if(_toSpecialAttack.Check()) return;
            if (!_alreadyAttacked) CheckButton();

            FaceDir();
            MoveHorizontal();
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();

            // The body is stepped here only while no child state is set; once an attack or Land is
            // current, this tree does not step the body.
            if ((stateMachine.AnyStateAreSet())) return;
            _selector.PhysicBody.Update(Movement.Restriction.KeepInsideClosestLimits);
        }
        
        public override void PerformExit()
        {
            base.PerformExit();
            UnsetCurrentState();
            // Leaving the air combo by any path restores the sprite's rotation and hides the melee
            // weapon.
            _selector.spriteTr.localRotation = Quaternion.identity;
            _selector.MeleeWeapon.Hide();
        }

        private void CheckButton()
        {
            // Attacks start only when currentStateName is empty and none has begun. The attack
            // button is checked first, so if both buttons go down in the same frame the normal
            // attack wins.
            if (currentStateName != string.Empty) return;
            if (_attacking) return;

            if (_input.handler.attackButtonIsPressedDown)
            {
                // _attacking is set before the weapon check, so either outcome blocks further
                // input for this jump.
                _attacking = true;

                if (CheckMeleeWeaponAttack()) return;

                // Holding down (VerticalMovementDirection below zero) selects the top-down
                // variant. Child states are addressed by the GameObject name of the assigned
                // attack.
                var stateName = _input.VerticalMovementDirection < 0 ? topDownAttack.name : fastAttack.name;
                stateMachine.SetCurrentState(stateName);
                return;
            }

            if (_input.handler.strongAttackIsPressedDown)
            {
                _attacking = true;

                if (CheckMeleeWeaponAttack()) return;

                var stateName = _input.VerticalMovementDirection < 0 ? topDownKickAttack.name : strongAttack.name;
                stateMachine.SetCurrentState(stateName);
            }
        }

        /// <summary>
        /// A held melee weapon replaces every button choice with the WeaponAttack state.
        /// </summary>
        private bool CheckMeleeWeaponAttack()
        {
            if (!_selector.MeleeWeapon.IsPresent) return false;

            stateMachine.SetCurrentState(WEAPON_ATTACK_STATE);
            return true;
        }

        private void FaceDir()
        {
            if (_attacking || !_input.IsMovingX) return;
            Facing.ToDirection(_selector.Transform, _input.HorizontalMovementDirection);
        }

        private void MoveHorizontal()
        {
            if (_attacking) return;
            // The timer advances only while not attacking and stops once past 0.15 s. At 60 frames
            // per second that leaves about ten frames in which a push can still be given.
            if (_timeSinceStarted > 0.15f) return;
            _timeSinceStarted += Time.deltaTime;

            if (_appliedSpeed) return;
            if (!_input.IsMovingX) return;

            // One push of 20 times HorizontalMovementDirection is added to the existing speed, and
            // _appliedSpeed then locks it.
            var force = new Vector2(20f * _input.HorizontalMovementDirection, 0f);
            _selector.PhysicBody.AddSpeed(force);
            _appliedSpeed = true;
        }

        private bool CheckLanding()
        {
            // Landing requires a vertical speed at or below zero and the selector reporting not in
            // the air, so the rising part of the jump never counts. A landing switches to Land,
            // hides the weapon, stops the body and raises Character_Land.
            if (_selector.PhysicBody.CurrentSpeed.y > 0f || _selector.IsInAir) return false;
            SetCurrentState(LAND_STATE);
            _selector.MeleeWeapon.Hide();
            _selector.PhysicBody.Reset();

            _landEvent.SetProperties(_selector.Transform.position, _selector.FacingDir, _selector.Character);
            EventQueue.instance.NotifyEvent("Character_Land", _landEvent);
            
            return true;
        }

        public void OnComboCancelled(CancelReasons reason = CancelReasons.NONE)
        {
            UnsetCurrentState();
            // After a cancel the rest of the jump accepts no more attacks. Because _attacking is
            // cleared, turning and the push window resume. Gravity 120 is reapplied on the body
            // directly.
            _alreadyAttacked = true;
            _attacking = false;
            _selector.PhysicBody.OverrideGravity(120f);
        }
    }
}
