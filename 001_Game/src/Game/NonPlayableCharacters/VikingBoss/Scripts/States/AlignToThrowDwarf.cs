/*
 * Walks the boss along a pathfinding route to a spot beside its target, offset horizontally by
 * half the screen width, then tells the brain it is aligned for the dwarf throw. The path follower
 * is built only once both the seeker and the selector have been configured. Its two callbacks send
 * the outcome back to the brain: a failed path asks for a fresh decision, and a finished path
 * reports the alignment.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions.State;
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;
using Bounds = Game.Combat.Common.Bounds;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.States {
    public class AlignToThrowDwarf : State, IConfigurable<IClipAnimator>, IConfigurable<Brain>,
        IConfigurable<Selector>, IConfigurable<Pathfinding.Seeker> {
        private IClipAnimator _clipAnimator;
        private Brain _brain;
        private Selector _selector;
        private Pathfinding.Seeker _seeker;
        private MoveAlongPath _moveAlong;

        public void Configure(IClipAnimator dependency) {
            _clipAnimator = dependency;
        }

        public void Configure(Brain dependency) {
            _brain = dependency;
        }

        public void Configure(Selector dependency) {
            _selector = dependency;
            ConfigureMoveAlongPath();
        }

        public void Configure(Pathfinding.Seeker dependency) {
            _seeker = dependency;
            ConfigureMoveAlongPath();
        }

        /// <summary>
        /// Both Configure overloads call this, so the follower is built whichever dependency
        /// arrives last; PerformEnter needs it to exist.
        /// </summary>
        private void ConfigureMoveAlongPath() {
            if (_seeker == false || _selector == null) {
                return;
            }

            _moveAlong = new MoveAlongPath(
                _seeker,
                _selector,
                OnPathNotAvailable,
                OnPathCompleted,
                null,
                24.0f
            );
        }

        public override void PerformEnter(DataBundle bundle) {
            _moveAlong.DrawGizmos(true);

            var targetPos = _brain.GetTarget().transform.position;

            Bounds bounds = ScreenBounds.Get();
            var direction = Facing.GetRelativeFacingDir(_selector.Position, targetPos);
            // The goal lies half a screen width from the target along the returned direction, at
            // the target's height; with a 20-unit-wide screen and direction 1 it is 10 units to
            // the right of the target.
            _moveAlong.Perform(targetPos + new Vector3(bounds.Width() * 0.5f * direction, 0));

            _clipAnimator.PlayAnimation("Walk", 0, 24.0f);
        }

        public override void PerformUpdate() {
            base.PerformUpdate();
            _moveAlong.Update();
        }

        public override void PerformExit() {
            base.PerformExit();

            _moveAlong.DrawGizmos(false);
        }

        private void OnPathNotAvailable() {
            // An empty topic hands the choice of the next action back to the brain.
            _brain.OnDecisionNeeded(string.Empty);
        }

        private void OnPathCompleted() {
            _brain.OnAlignedToThrowDwarf();
        }

        private void OnDrawGizmos() {
            // Nothing is drawn until the follower exists and the state is running.
            if (!Active || _moveAlong == null) {
                return;
            }

            _moveAlong.DebugPath();
        }
    }
}
