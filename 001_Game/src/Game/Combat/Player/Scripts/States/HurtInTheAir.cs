/*
 * Drives the player through an airborne knockback. Entry reads a direction and an impact speed
 * from the bundle and hands them to an AirHurtMovement, which the state steps in Update,
 * FixedUpdate and LateUpdate. That movement is built only once both the Selector and the clip
 * animator are configured. Its callbacks play a landing sound and event when the player hits the
 * ground, then switch to Dead or GET_UP once the player is on the ground without speed. From 0.3 s
 * after entry, a jump press asks the recover assistant for a recovery; if it accepts, a red flash
 * plays and re-enables the hit receiver when it ends.
 */
using Outriders.Events;
using Game.Combat.Common.Scripts.Behaviours;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using Services.Input;
using ElreZo.StateMachine;
using UnityEngine;
using DG.Tweening;
using static Game.Combat.Movement;
using Game.Combat.Common;

namespace Game.Combat.Player.Scripts.States
{
    public class HurtInTheAir : State,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<IHurtRecoverAssistant>,
        IConfigurable<Land>
    {
        public Movement.Restriction movementRestriction = Restriction.KeepInsideClosestLimits;

        private InputWrapper _input;
        private IHurtRecoverAssistant _recoverAssistant;
        private Selector _selector;
        private Sequence _sequence;
        private IClipAnimator _clipAnimator;
        private AirHurtMovement _airHurtMovement;
        private Land _landEvent;
        private Transform _spriteTr;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            // This state reads input through its own wrapper around the combat handler.
            _input = new InputWrapper(InputService.HandlerForCombat);
        }

        public void Configure(IHurtRecoverAssistant dependency)
        {
            _recoverAssistant = dependency;
        }

        public void Configure(Selector selector)
        {
            _selector = selector;
            _spriteTr = _selector.spriteTr;
            // Called from both Configure overloads so the movement is built after whichever
            // dependency arrives last; the null check makes the earlier call do nothing.
            InitializeAirHurtMovement();
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            InitializeAirHurtMovement();
        }

        public void Configure(Land dependency)
        {
            _landEvent = dependency;
        }

        private void InitializeAirHurtMovement()
        {
            // Horizontal limit hits need no reaction here, but the callbacks struct is given an
            // empty handler for them.
            void OnHorizontalLimitReached()
            {
            }

            if (_clipAnimator == null || _selector == null)
            {
                return;
            }

            var callbacks = new AirHurtMovement.Callbacks
            {
                onHitHorizontalLimit = OnHorizontalLimitReached,
                onHitGround = () =>
                {
                    AudioService.PlaySound("SFX_KO");
                    _landEvent.SetProperties(_selector.Transform.position, _selector.FacingDir, _selector.Character);
                    EventQueue.instance.NotifyEvent("Character_Land", _landEvent);
                },
                onGroundReachedWithoutSpeed = () =>
                {
                    // A dead character goes to Dead and a living one to GET_UP.
                    StateMachine().SetCurrentState(_selector.Character.IsDead ? nameof(Dead) : RastCombat.States.GET_UP);
                }
            };

            _airHurtMovement = new AirHurtMovement(
                _selector, 
                _clipAnimator, 
                callbacks, 
                Restriction.KeepInsideClosestLimits,
                0.4f);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // The bundle must hold a float and then a Vector3, read in that order.
            float xDir = bundle.GetFloat();
            // The player faces against the push, e.g. an xDir of 1 makes the player face -1.
            _selector.FaceTo((int)-xDir);
            Vector3 impactSpeed = bundle.GetVector3();
            // The bundle's x sign is dropped and xDir sets the direction, e.g. impact (-5, 3, 0)
            // with xDir 1 becomes (5, 3, 0).
            impactSpeed.x = Mathf.Abs(impactSpeed.x) * xDir;
            _airHurtMovement.PerformStart(impactSpeed);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _airHurtMovement.PerformStep();
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _airHurtMovement.PerformFixedStep();
        }

        public override void PerformLateUpdate()
        {
            base.PerformLateUpdate();
            _airHurtMovement.PerformLateStep();

            // Blocks recovery requests during the first 0.3 s after entry.
            if (TimeSinceStarted <= 0.3f)
            {
                return;
            }

            if (!_input.handler.jumpButtonIsPressedDown) return;
            // The assistant has the final say; a refused request leaves the sprite color as it is.
            if (!_recoverAssistant.OnRecoverRequest()) return;

            _sequence = RecoverColorAnimation();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _airHurtMovement.PerformStop();
            
            // Killing the sequence before ResetColor stops it from tinting the sprite red again
            // after the reset.
            _sequence?.Kill();
            _sequence = null;
            ResetColor();
        }

        private Sequence RecoverColorAnimation()
        {
            return DOTween.Sequence()
                .Append(DOTween.To(() => _selector.SpriteRenderer.color, color => _selector.SpriteRenderer.color = color, Color.red, 0.1f)).SetEase(Ease.InBack)
                .SetLoops(10)
                .OnComplete(() =>
                {
                    _selector.HitReceiver.Enable();
                    ResetColor();
                });
        }

        private void ResetColor()
        {
            _selector.SpriteRenderer.color = Color.white;
        }
    }
}
