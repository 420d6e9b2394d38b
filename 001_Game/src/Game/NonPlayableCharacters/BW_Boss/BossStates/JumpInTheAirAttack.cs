/*
 * Makes the boss leap up and drop back down as a two-phase state driven by vertical speed. Entry
 * sets gravity to 70, applies an upward force of 40, faces the brain's target, plays the jump
 * sound and the top clip. While rising, the boss moves toward the target's y at speed 20 without
 * changing x; once vertical speed turns negative, gravity becomes 140, the down sound and clip
 * play and the boss pauses for 0.5. The brain is told the jump is over when the sprite's local
 * height is at or below 0 while still falling, and physics is stepped in fixed update.
 */
using ElreZo.StateMachine;
using AK.Wwise;
using Game.Combat;
using Game.Combat.Common;
using static Game.Combat.Movement;
using Game.NonPlayableCharacters.BW_Boss.Scripts;
using Game.Scripts.Components.ClipAnimators;
using Services.Audio;
using UnityEngine;

namespace Game.NonPlayableCharacters.BW_Boss.BossStates
{
    public class JumpInTheAirAttack : State,
        IConfigurable<Selector>,
        IConfigurable<IClipAnimator>,
        IConfigurable<BW_Boss_Brain>
    {
        public AK.Wwise.Event jumpSound;
        public AK.Wwise.Event goingDownSound;

        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private BW_Boss_Brain _brain;
        private Transform _targetTransform;
        /// <summary>
        /// This field uses the nested State enum below, which hides the base State class name
        /// inside this class.
        /// </summary>
        private State _currentState;

        public void Configure(Selector dependency)
        {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
        }

        public void Configure(BW_Boss_Brain dependency)
        {
            _brain = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _targetTransform = _brain.GetTarget().transform;
            _selector.PhysicBody.OverrideGravity(70);
            _selector.PhysicBody.UpdateForce(new Vector2(0, 40));
            _selector.FaceTo(_targetTransform);
            _currentState = State.GOING_UP;
            AudioService.PlaySound(jumpSound, _selector.gameObject);
            _clipAnimator.PlayAnimation("JumpInTheAirTop");
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _selector.FaceTo(_targetTransform);

            switch (_currentState)
            {
                case State.GOING_UP:
                    _selector.MoveTo(
                        new Vector3(_selector.Position.x, _targetTransform.position.y), 20, Restriction.KeepInsideSceneBounds
                    );
                    
                    // The switch happens in the first update where vertical speed is below zero,
                    // just past the top of the jump.
                    if (_selector.PhysicBody.CurrentSpeed.y < 0)
                    {
                        _currentState = State.GOING_DOWN;
                        _selector.PhysicBody.OverrideGravity(140);
                        AudioService.PlaySound(goingDownSound, _selector.gameObject);
                        _clipAnimator.PlayAnimation("JumpInTheAirDown");
                        _selector.PerformPause(0.5f);
                    }

                    break;
                case State.GOING_DOWN:
                    // Landing is taken as the sprite's local height reaching 0 or below while
                    // still falling; the brain is notified from every update in which both hold.
                    if (_selector.spriteTr.localPosition.y <= 0 && _selector.PhysicBody.CurrentSpeed.y < 0)
                    {
                        _brain.OnJumpInTheAirFinished();
                    }

                    break;
            }
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            // Physics is stepped only here, with the closest-limits restriction, while MoveTo in
            // the rising phase uses the scene-bounds restriction.
            _selector.PhysicBody.Update(Restriction.KeepInsideClosestLimits);
        }

        private enum State
        {
            GOING_UP,
            GOING_DOWN
        }
    }
}
