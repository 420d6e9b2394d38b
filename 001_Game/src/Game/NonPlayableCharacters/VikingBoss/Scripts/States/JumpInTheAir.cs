/*
 * Makes the boss leap. On entry it sets gravity to 70 and applies an upward force of 40; while
 * rising, the boss follows the target's y at its own x. At the apex gravity doubles, the falling
 * clip plays and the boss pauses for 0.5 s. On landing the brain is told the jump is finished,
 * while each fixed update moves the physics body inside the closest limits.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Selector = Game.Combat.Selector;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.States {
    public class JumpInTheAir : State, IConfigurable<Selector>, IConfigurable<IClipAnimator>,
        IConfigurable<Brain> {
        private Selector _selector;
        private IClipAnimator _clipAnimator;
        private Brain _brain;
        private Transform _targetTransform;

        /// <summary>
        /// Current phase of the jump, set to GOING_UP on entry.
        /// </summary>
        private State _currentState;

        public void Configure(Selector dependency) {
            _selector = dependency;
        }

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
        }

        public void Configure(Brain dependency) {
            _brain = dependency;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            _targetTransform = _brain.GetTarget().transform;
            _selector.PhysicBody.OverrideGravity(70.0f);
            _selector.PhysicBody.UpdateForce(new Vector2(0, 40.0f));
            _selector.FaceTo(_targetTransform);
            _currentState = State.GOING_UP;
            _clipAnimator.PlayAnimation("JumpInTheAirTop");
        }

        public override void PerformUpdate() {
            base.PerformUpdate();
            // Facing is refreshed every frame, so the boss turns as the target moves.
            _selector.FaceTo(_targetTransform);

            switch (_currentState) {
                case State.GOING_UP:
                    _selector.MoveTo(
                        new Vector3(_selector.Position.x, _targetTransform.position.y),
                        20.0f,
                        Movement.Restriction.KeepInsideSceneBounds
                    );

                    // A negative vertical speed marks the apex and switches the jump to the
                    // descent phase.
                    if (_selector.PhysicBody.CurrentSpeed.y < 0.0f) {
                        _currentState = State.GOING_DOWN;
                        _selector.PhysicBody.OverrideGravity(140.0f);
                        _clipAnimator.PlayAnimation("JumpInTheAirDown");
                        _selector.PerformPause(0.5f);
                    }

                    break;
                case State.GOING_DOWN:
                    // Landing means a sprite offset at or below zero while still falling. The
                    // brain is notified on every update in which both conditions hold.
                    if (_selector.spriteTr.localPosition.y <= 0 && _selector.PhysicBody.CurrentSpeed.y < 0.0f) {
                        _brain.OnJumpInTheAirFinished();
                    }

                    break;
            }
        }

        public override void PerformFixedUpdate() {
            base.PerformFixedUpdate();
            _selector.PhysicBody.Update(Movement.Restriction.KeepInsideClosestLimits);
        }

        /// <summary>
        /// Phase tracker for the jump; inside this class its name hides the base State type.
        /// </summary>
        private enum State {
            GOING_UP,
            GOING_DOWN
        }
    }
}
