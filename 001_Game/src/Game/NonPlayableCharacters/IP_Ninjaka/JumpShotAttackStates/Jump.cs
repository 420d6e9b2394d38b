/*
 * First step of the jump shot: it turns the Ninjaka toward its target, sets gravity to zero and
 * applies an upward force. The body is held still until the jump animation fires its start
 * trigger. Once the sprite has risen to the set height, it tells the director, which moves on to
 * Attack.
 */
using Game.Combat;
using static Game.Combat.Movement;
using Game.Combat.Player.Scripts;
using Game.NonPlayableCharacters.Scripts.Combat;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.NonPlayableCharacters.IP_Ninjaka.JumpShotAttackStates
{
    public class Jump : State, IConfigurable<Selector>, IConfigurable<JumpShot.IDirector>,
        IConfigurable<IClipAnimator>, IConfigurable<INpcCombatBrain>
    {
        private const float VERTICAL_FORCE = 40f;
        /// <summary>
        /// Sprite local height, in world units, at which the jump counts as done.
        /// </summary>
        private const float REACHED_HEIGHT = 5f;

        private Selector _selector;
        private JumpShot.IDirector _director;
        private IClipAnimator _clipAnimator;
        private INpcCombatBrain _brain;
        private bool _jumpStarted;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(JumpShot.IDirector dependency)
        {
            _director = dependency;
        }
        
        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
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
            _selector.FaceTo(_brain.GetTarget().transform);
            // Cleared on every entry, so the body waits for this jump's own start trigger.
            _jumpStarted = false;
            // Gravity is zero while rising; Fall sets its own gravity later.
            _selector.PhysicBody.OverrideGravity(0);
            _selector.PhysicBody.UpdateForce(new Vector2(0, VERTICAL_FORCE));
            _clipAnimator.PlayAnimation("VerticalJump");
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            // Before the VerticalJumpStarted trigger the body isn't moved, so the wind-up frames
            // play on the ground.
            if (!_jumpStarted) return;
            _selector.PhysicBody.Update(Restriction.KeepInsideClosestLimits);
        }

        public override void PerformLateUpdate()
        {
            base.PerformLateUpdate();
            // At a sprite height of 4.9 nothing happens; from 5 onward the director is told.
            if (_selector.spriteTr.localPosition.y < REACHED_HEIGHT) return;
            _director.OnJumpReachedHeight();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            // Clears the jump force so it doesn't carry into the attack.
            _selector.PhysicBody.Reset();
            StopAllCoroutines();
        }
        
        // Animation callbacks
        private void OnAnimationTrigger(ref TriggerCallback trigger)
        {
            if(!Active ||
                trigger.strValue != AnimationTriggers.VerticalJumpStarted) return;
            // The listener stays subscribed while inactive, so the Active check above filters out
            // triggers meant for other states.
            _jumpStarted = true;
        }
    }
}
