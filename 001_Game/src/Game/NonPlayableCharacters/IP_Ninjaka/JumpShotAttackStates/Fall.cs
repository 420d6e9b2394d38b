/*
 * Final step of the jump shot: it clears the body's motion, applies a strong fixed gravity and
 * plays the falling animation. On landing it plays a sound and tells the director, which asks the
 * brain for the next decision. Normal gravity is restored on exit.
 */
using Game.Combat;
using static Game.Combat.Movement;
using Game.Combat.Player.Scripts;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.NonPlayableCharacters.IP_Ninjaka.JumpShotAttackStates
{
    public class Fall : State, IConfigurable<Selector>, IConfigurable<JumpShot.IDirector>,
        IConfigurable<IClipAnimator>
    {
        /// <summary>
        /// Gravity used only during this fall; PerformExit puts the normal value back.
        /// </summary>
        private const float FallingGravity = 80f;

        private Selector _selector;
        private JumpShot.IDirector _director;
        private IClipAnimator _clipAnimator;
        private bool _jumpStarted;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(JumpShot.IDirector dependency)
        {
            _director = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
            _clipAnimator.AddTriggerListener(OnAnimationTrigger);
        }
        
        // State private members
        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // Clears the body's motion before the new gravity applies.
            _selector.PhysicBody.Reset();
            _selector.PhysicBody.OverrideGravity(FallingGravity);
            _clipAnimator.PlayAnimation("Falling");
        }
        
        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            // KeepInsideClosestLimits keeps the falling body inside the nearest movement limits.
            _selector.PhysicBody.Update(Restriction.KeepInsideClosestLimits);
        }
        
        public override void PerformLateUpdate()
        {
            base.PerformLateUpdate();
            // The sprite's local y is its height above the ground, and landing counts at 0 or
            // below.
            if (_selector.spriteTr.localPosition.y > 0) return;
            
            Services.Audio.AudioService.PlaySound("SFX_JumpLand");
            // The director passes the landing on to the brain's OnDecisionNeeded.
            _director.OnFallDone();
        }
        
        public override void PerformExit()
        {
            base.PerformExit();
            _selector.PhysicBody.ResetGravity();
        }
        
        // Animation callbacks
        private void OnAnimationTrigger(ref TriggerCallback trigger)
        {
            if(!Active ||
                trigger.strValue != AnimationTriggers.VerticalJumpStarted) return;
            _jumpStarted = true;
        }
    }
}
