/*
 * A vertical dash state. On enter it plays the dash clip and sound, resets the physics body, adds
 * an upward kick with gravity raised to 60 and disables hits. Each update adds elapsed time,
 * re-enables hits after invulnerableSeconds and moves along speed.y. Once the body is grounded and
 * falling, it calls the dash listener instead of moving. Fixed update steps the physics body
 * inside the scene limits, and exit publishes a land event with position, facing and character
 * before re-enabling hits.
 */
using Entities.Services.Time;
using Game.Audio;
using Game.Combat.Common;
using Game.Combat.Common.States;
using Game.Events;
using Game.Scripts.Components.ClipAnimators;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Player.States
{
    public class Dash : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>, IConfigurable<IDashListener>, IConfigurable<Game.Events.Land>
    {
        public AudioEventDescriptor dashSound;
        public string animationName = string.Empty;
        public Vector2 _originOffset = new Vector2(1.5f, 0f);
        public float timeToDash = 1f;
        public Vector2 speed = new Vector2(20f, 0f);
        /// <summary>
        /// Seconds after enter during which hits stay disabled; at 0.1, hits come back on the first
        /// update whose summed time exceeds 0.1.
        /// </summary>
        public float invulnerableSeconds = .1f;
        
        protected Selector _selector;
        protected IClipAnimator _clipAnimator;
        protected IDashListener _listener;
        protected Game.Events.Land _landEvent;

        private float _dashedTime;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            if (animationName.Equals(string.Empty))
            {
                Debug.LogWarning($"{name} state does not have animation configured");
            }
        }

        public void Configure(Selector selector)
        {
            _selector = selector;
        }

        public void Configure(IClipAnimator clipAnimator)
        {
            _clipAnimator = clipAnimator;
        }

        public void Configure(IDashListener dependency)
        {
            _listener = dependency;
        }

        public void Configure(Game.Events.Land dependency)
        {
            _landEvent = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _dashedTime = 0;
            
            PlayAnimation();
            dashSound.Play();
            _selector.PhysicBody.Reset();
            _selector.PhysicBody.AddSpeed(new Vector2(0, 8f));
            _selector.PhysicBody.OverrideGravity(60);
            // Hits are re-enabled in update after the window and again on exit, so leaving the
            // dash early still restores them.
            _selector.HitReceiver.Disable();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _dashedTime += TimeService.DeltaTime;

            if (_dashedTime > invulnerableSeconds)
            {
                _selector.HitReceiver.Enable();
            }
            
            // The speed check stops the dash from finishing on its first frames, while the
            // character may still count as grounded before the upward kick lifts it.
            if (!_selector.IsInAir && _selector.PhysicBody.CurrentSpeed.y < 0)
            {
                _listener.OnDashFinished();
                // On the frame the dash ends, no further movement is applied.
                return;
            }
            
            Move();
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _selector.PhysicBody.Update(Movement.Restriction.KeepInsideClosestLimits);
        }

        public override void PerformExit()
        {
            base.PerformExit();
            
            // The land event is filled and sent on every exit, whichever transition leaves the
            // dash.
            _landEvent.SetProperties(_selector.Transform.position, _selector.FacingDir, _selector.Character);
            EventQueue.instance.NotifyEvent("Character_Land", _landEvent);
            
            _selector.HitReceiver.Enable();
        }

        private void PlayAnimation()
        {
            _clipAnimator.PlayAnimation(animationName, 0, -1f);
        }

        private void Move()
        {
            // Only the vertical part of speed is used: a positive speed.y moves up, zero or
            // negative moves down. With the default (20, 0), the direction is down and the speed
            // passed is 0.
            var moveDirection = new Vector2(0, (speed.y > 0f ? 1: -1));
            _selector.MoveToDirection(moveDirection, new Vector2(0, speed.y), Movement.Restriction.KeepInsideClosestLimits);
        }
    }
}
