/*
 * Seeking state for 50N1 that walks along a path to a spot three units beside the player. Its two
 * Configure calls can come in either order; the path mover is built once both the selector and the
 * seeker are set. Entering caches the player's transform, plays "Wait" and starts a path. Update
 * recalculates the path at most every 0.5 s, and FixedUpdate faces the player and advances along
 * the path. The path callbacks switch between the "Walk" and "Wait" animations.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts.States;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters._50N1.Combat
{
    public class SonySeekingTarget : global::Game.Combat.Common.Scripts.States.SeekingTarget,
        IConfigurable<Seeker>, IConfigurable<global::Game.Combat.Selector>
    {
        private Transform _playerTr;

        private MoveAlongPath _moveAlongPath;
        private Seeker _seeker;
        private float _remainingTimeToCalculate;

        public bool shouldSeekTarget = true;

        public void Configure(global::Game.Combat.Selector dependency)
        {
            base.Configure(dependency);
            InitializeMoveAlongPath();
        }

        public void Configure(Seeker dependency)
        {
            _seeker = dependency;
            InitializeMoveAlongPath();
        }

        /// <summary>
        /// Returns until both dependencies are set, so it only builds the mover on the second
        /// Configure call.
        /// </summary>
        void InitializeMoveAlongPath()
        {
            if (_seeker == null || _selector == null)
            {
                return;
            }

            _moveAlongPath = new MoveAlongPath(_seeker, _selector, OnPathNotAvailable, OnPathCompleted, null, 12,
                MoveAlongPath.MovementType.CONTINUOUS, 0.3f, Heuristic.DiagonalManhattan, OnPathReady);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _playerTr = SelectorsManager.Player.transform;
            _clipAnimator.PlayAnimation("Wait");
            CalculatePath();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            _remainingTimeToCalculate -= Time.deltaTime;

            // The countdown keeps going below zero, so a new path is requested as soon as both
            // distances allow. Example: 4 units from the player and 2 from the spot, no new path
            // is made, because the player is within 5 units.
            if (_remainingTimeToCalculate <= 0 && Vector3.Distance(_selector.Position, TargetPosition()) > 1 &&
                Vector3.Distance(_selector.Position, _playerTr.position) > 5)
            {
                CalculatePath();
            }
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _selector.FaceTo(_playerTr);
            _moveAlongPath.Update();
        }

        private void OnPathReady()
        {
            _clipAnimator.PlayAnimation("Walk");
        }

        private void OnPathNotAvailable()
        {
            _clipAnimator.PlayAnimation("Wait");
        }

        private void OnPathCompleted()
        {
            _clipAnimator.PlayAnimation("Wait");
        }

        void CalculatePath()
        {
            // Resetting the countdown first spaces out the next request by 0.5 s.
            _remainingTimeToCalculate = 0.5f;
            _moveAlongPath.Perform(TargetPosition());
        }

        /// <summary>
        /// The spot keeps the player's y and z. Example: player at (10, 0, 0) with a relative
        /// direction of -1 gives (7, 0, 0).
        /// </summary>
        Vector3 TargetPosition()
        {
            var targetPosition = _playerTr.position;
            var relativeFacingDir = Facing.GetRelativeFacingDir(_selector.Position, targetPosition);
            return targetPosition + new Vector3(3 * relativeFacingDir, 0);
        }

        private void OnDrawGizmos()
        {
            // Draws the current path only once the mover exists.
            _moveAlongPath?.DebugPath();
        }
    }
}
