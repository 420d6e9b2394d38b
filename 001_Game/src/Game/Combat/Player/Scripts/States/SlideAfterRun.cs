/*
 * Slides the player forward after a run, with the speed set each frame from the curve times the
 * Running state's horizontal speed. When that speed is no longer positive, the state returns to
 * Idle. A jump, attack or strong attack press cancels the slide into AirCombo, FastCombo or
 * StrongCombo, in that order of priority. The clip's animation trigger raises a dodge event three
 * units in front of the player.
 */
using Game.Combat.Player.States;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.Combat.Player.Scripts.States
{
    public class SlideAfterRun : State,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<InputWrapper>,
        IConfigurable<Dodge>
    {
        /// <summary>
        /// Sampled at elapsed time × 2.5, so the curve's span from 0 to 1 covers 0.4 s of sliding;
        /// a value at or below zero ends the slide.
        /// </summary>
        public AnimationCurve curve;

        private IClipAnimator _clipAnimator;
        private Selector _selector;
        private float _speedX;
        private InputWrapper _input;
        private Dodge _dodgeEvent;
        private float _helStickTime;

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(InputWrapper dependency)
        {
            _input = dependency;
        }

        public void Configure(Dodge dependency)
        {
            _dodgeEvent = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _clipAnimator.PlayAnimation("EvadingBack");
            var runningState = (Running)StateMachine().GetState(nameof(Running));
            // Setting the speed on entry gives LateUpdate a value on the first frame.
            _speedX = curve.Evaluate(0) * runningState.speed.x;
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            
            if(_input.handler.jumpButtonIsPressedDown)
            {
                // AirCombo receives 30 × facing direction, e.g. -30 when facing left.
                var bundle = DataBundle.Create().PutFloat(30 * _selector.FacingDir);
                StateMachine().SetCurrentState("AirCombo", bundle);
                return;
            }
        
            if(_input.handler.attackButtonIsPressed)
            {
                StateMachine().SetCurrentState("FastCombo");
                return;
            }
        
            if(_input.handler.strongAttackIsPressed)
            {
                StateMachine().SetCurrentState("StrongCombo");
                return;
            }
        
            var runningState = (Running)StateMachine().GetState(nameof(Running));
            _speedX = curve.Evaluate(TimeSinceStarted * 2.5f) * runningState.speed.x;
            var direction = new Vector2(_selector.FacingDir, 0);
            _selector.MoveHorizontallyToDirection(direction, _speedX);
        }

        public override void PerformLateUpdate()
        {
            base.PerformLateUpdate();
        
            // A positive speed keeps the slide going; zero or a negative value switches to Idle.
            if (_speedX > 0)
                return;
        
            StateMachine().SetCurrentState("Idle");
        }

        private void OnAnimationTrigger(ref TriggerCallback triggerCallback)
        {
            // The trigger listener stays registered for the state's whole lifetime, so it only
            // acts while this state is active.
            if (!Active) return;
            
            var facingDir = _selector.FacingDir;
            var position = _selector.Transform.position + new Vector3(3 * facingDir, 0);
            // The dodge is placed ahead of the player and faces back toward the player.
            _dodgeEvent.SetProperties(position, -facingDir);
            EventQueue.instance.NotifyEvent("Character_Dodge", _dodgeEvent);
        }
    }
}
