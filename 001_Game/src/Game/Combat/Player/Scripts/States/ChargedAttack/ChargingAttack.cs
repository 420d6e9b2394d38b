/*
 * Implements a hold-to-charge punch as a parent state machine with two children. On entry the
 * parent hides the melee weapon and starts Charging. Charging counts how long the attack button is
 * held, switches to a charged clip at 0.5 s, and on release reports back through
 * IChargedAttackDirector. The parent then either raises a dodge event and moves to the punch
 * child, or sends its own parent machine back to Idle. Combo cancels from children take the same
 * Idle exit.
 */
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Combat.Common;
using Game.Combat.Player.Scripts.ComboSystem;
using Game.Combat.Player.Scripts.Systems;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.Scripts.States.ChargedAttack
{
    public class ChargingAttack : StateMachineMB, 
        IConfigurable<InputWrapper>,
        IConfigurable<IClipAnimator>,
        IConfigurable<Selector>,
        IConfigurable<Dodge>,
        IConfigurable<SpecialAttackLevel>,
        IChargedAttackDirector,
        IComboCancelAction
    {
        private static class States
        {
            public const string CHARGING = "Charging";
            public const string THROWING_PUNCH = "ThrowingPunch";
        }

        private InputWrapper _inputWrapper;
        private Dodge _dodgeEvent;
        private Selector _selector;

        public void Configure(InputWrapper dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(IClipAnimator dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        /// <summary>
        /// The Dodge event object is kept only for NotifyDodge and, unlike the other dependencies,
        /// is not passed down to the children.
        /// </summary>
        public void Configure(Dodge dependency)
        {
            _dodgeEvent = dependency;
        }

        public void Configure(SpecialAttackLevel dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        protected override void OnStateAdded(IState state)
        {
            base.OnStateAdded(state);

            // Children receive this state as their director, so Charging can report the button
            // release, and also as their cancel action.
            if (state is IConfigurable<IChargedAttackDirector> configurableCommand)
            {
                configurableCommand.Configure(this);
            }
            
            if (state is IConfigurable<IComboCancelAction> configurableComboCancelAction)
            {
                configurableComboCancelAction.Configure(this);
            }
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _selector.MeleeWeapon.Hide();
            // Every entry starts in Charging with the melee weapon hidden.
            SetCurrentState(States.CHARGING);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            UnsetCurrentState();
        }

        public void TriggerAttack()
        {
            // The dodge event is sent before the switch to ThrowingPunch, using the current
            // position and facing.
            NotifyDodge();
            SetCurrentState(States.THROWING_PUNCH);
        }

        /// <summary>
        /// A release before full charge leaves this attack entirely by moving the parent machine to
        /// Idle.
        /// </summary>
        public void CancelAttack()
        {
            ParentFSM.SetCurrentState("Idle");
        }

        private void NotifyDodge()
        {
            var position = _selector.Transform.position;
            _dodgeEvent.SetProperties(position, _selector.FacingDir);
            EventQueue.instance.NotifyEvent("Character_Dodge", _dodgeEvent);
        }

        /// <summary>
        /// Takes the same exit as CancelAttack; the reason argument is not used.
        /// </summary>
        public void OnComboCancelled(CancelReasons reason = CancelReasons.NONE)
        {
            ParentFSM.SetCurrentState("Idle");
        }
    }

    public class Charging : State,
        IConfigurable<IChargedAttackDirector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<InputWrapper>,
        IConfigurable<Selector>
    {
        private IChargedAttackDirector _director;
        /// <summary>
        /// _chargedTime grows only while the button is held, and _charged flips once it reaches 0.5
        /// s.
        /// </summary>
        private float _chargedTime;
        private bool _charged;
        private IClipAnimator _animator;
        private InputWrapper _input;
        private Selector _selector;
        
        private IClip _chargingClip;
        private IClip _chargedClip;

        public void Configure(IChargedAttackDirector dependency)
        {
            _director = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _animator = dependency;
            _chargingClip = _animator.GetClipByName("Charging_NotCharged");
            _chargedClip = _animator.GetClipByName("Charging_Charged");
        }

        public void Configure(InputWrapper dependency)
        {
            _input = dependency;
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _chargedTime = 0f;
            _charged = false;
            _animator.PlayAnimation(_chargingClip);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            FaceDirection();

            // Example: a hold of 0.3 s followed by release leaves _charged false and calls
            // CancelAttack. A hold past 0.5 s plays the charged clip once, later held frames
            // return early, and release calls TriggerAttack. If the button is not held on the
            // first update, the attack is cancelled at once.
            if (_input.handler.attackButtonIsHold)
            {
                if (_charged) return;
                
                _chargedTime += Time.deltaTime;

                if (_chargedTime < 0.5f) return;
                
                _charged = true;
                _animator.PlayAnimation(_chargedClip);
            }
            else
            {
                if (_charged)
                {
                    _director.TriggerAttack();
                }
                else
                {
                    _director.CancelAttack();
                }
            }
        }
        
        private void FaceDirection()
        {
            if (!_input.IsMovingX) return;
            
            // The player faces a point 10 units to the side given by the horizontal input, so they
            // can turn while charging without moving.
            var positionToFace = _selector.Transform.position + new Vector3((10 * _input.HorizontalMovementDirection), 0);
            _selector.FaceTo(positionToFace);
        }
    }
}
