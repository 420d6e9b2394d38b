/*
 * Moves an NPC that has no battle grid slot around a target Selector taken from the entry bundle.
 * Normally it walks to a random point near a spot 18 units beside the target, with the side given
 * by Facing.GetRelativeFacingDir. Within 10 units of the target it switches to a faster walk
 * toward a point 12 to 15 units out. When a random timer expires, the current distance decides
 * which kind of path comes next. While the state machine reports a slot, the brain is asked for a
 * decision each frame.
 */
using System;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.KungFuCircle;
using Game.Scripts.Components.ClipAnimators;
using JetBrains.Annotations;
using NonPlayableCharacters.Combat;
using ElreZo.StateMachine;
using UnityEngine;
using Pathfinding;

namespace Game.NonPlayableCharacters.Scripts.Combat.States
{
    public class WithoutSlot : State, IConfigurable<Selector>, IConfigurable<INpcCombatBrain>, IConfigurable<Seeker>, IConfigurable<IClipAnimator>
    {
        public string idleAnimation = "Idle";
        public string walkAnimation = "Walk";
        public string walkBackwardsAnimation = "WalkBackwards";

        public float walkSpeed = 5f;
        public float runSpeed = 9f;

        private Selector _selector;
        private Seeker _seeker;
        private INpcCombatBrain _brain;
        private IClipAnimator _clipAnimator;
        private MoveAlongPath _moveAlongPath;

        private float decisionTime;

        /// <summary>
        /// Read from the state machine on every access, and the cast requires an NpcCombatFSM.
        /// </summary>
        private BattleGridSlot _attachedTo => ((NpcCombatFSM) _selector.CombatStateMachine).attachedSlot;
        private float _timeSinceCalculatedPath;

        private const float WALK_NORMAL_SPEED = 5f;
        private const float WALK_FAST_SPEED = 8f;
        private const float RUN_NORMAL_SPEED = 9f;
        private const int NEAR_DISTANCE = 10;

        private Vector3 _targetedPosition;
        /// <summary>
        /// Taken from the bundle with an as cast, so a non-Selector object leaves this null and
        /// CalculatePath throws when it reads its Transform.
        /// </summary>
        private Selector _target;
        /// <summary>
        /// True while heading to an away point. It keeps the near check from restarting the retreat
        /// every frame and is cleared by a new approach path or on arrival.
        /// </summary>
        private bool _goingAway;

        /// <summary>
        /// Either Configure overload may come first, and the mover is built once both the Seeker
        /// and the Selector are present.
        /// </summary>
        public void Configure(Selector selector)
        {
            _selector = selector;
            CreateMoveAlongPathComponent();
        }

        public void Configure(Seeker dependency)
        {
            _seeker = dependency;
            CreateMoveAlongPathComponent();
        }

        public void Configure(INpcCombatBrain dependency) { _brain = dependency; }

        public void Configure(IClipAnimator clipAnimator) { _clipAnimator = clipAnimator; }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            _target = bundle.GetObject() as Selector;
            decisionTime = UnityEngine.Random.Range(1f, 2f);

            CalculatePath();

            _moveAlongPath.DrawGizmos(true);

        }

        private void CalculatePath()
        {
            int dir = Facing.GetRelativeFacingDir(_selector.Transform, _target.Transform);
            // For example, a target at (0, 0) with dir 1 gives (18, 0) before the random offset of
            // up to 4 units per axis is added.
            Vector3 targetPosition = _target.Position + new Vector3(18 * dir, 0f);

            Vector2 rangeX = new Vector2(-4f, 4f);
            Vector2 rangeY = new Vector2(-4f, 4f);

            Vector3 diff = new Vector3(
                UnityEngine.Random.Range(rangeX.x, rangeX.y),
                UnityEngine.Random.Range(rangeY.x, rangeY.y)
                );


            _targetedPosition = targetPosition + diff;

            _timeSinceCalculatedPath = 0f;
            // Approach paths are kept for 4 to 5 seconds and use the normal walk speed.
            decisionTime = UnityEngine.Random.Range(4f, 5f);

            _moveAlongPath.Speed = WALK_NORMAL_SPEED;

            _goingAway = false;
            _moveAlongPath.Perform(_targetedPosition);
        }
        private void CalculatePathAway()
        {
            // The x distance is 12 to 15 units, beyond NEAR_DISTANCE, so the point lies outside
            // the near range while the target stays put. For example, dir -1 with a draw of 13
            // gives an x offset of -13.
            Vector2 rangeX = new Vector2(NEAR_DISTANCE+2f, NEAR_DISTANCE+5f);
            Vector2 rangeY = new Vector2(-4f, 4f);

            int dir = Facing.GetRelativeFacingDir(_selector.Transform, _target.Transform);

            Vector3 diff = new Vector3(
                UnityEngine.Random.Range(rangeX.x, rangeX.y) * dir,
                UnityEngine.Random.Range(rangeY.x, rangeY.y)
                );

            _targetedPosition = _target.Position + diff;

            _timeSinceCalculatedPath = 0f;
            // Away paths are renewed sooner, after 2 to 3 seconds, and use the faster speed of 8.
            decisionTime = UnityEngine.Random.Range(2f, 3f);

            _moveAlongPath.Speed = WALK_FAST_SPEED;

            _goingAway = true;
            _moveAlongPath.Perform(_targetedPosition);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();


            // Having a slot doesn't stop this update. The brain is called and movement continues
            // until it changes state.
            if (_attachedTo)
                _brain.OnDecisionNeeded("");

            if (!_moveAlongPath.IsCompleted)
                _clipAnimator.PlayAnimation(GetCurrentWalkAnimation());

            // A retreat starts at once when the NPC is too near and not already retreating, and
            // the rest of the frame is skipped.
            if (!_goingAway && TooNearToTheTarget())
            {
                CalculatePathAway();
                return;
            }


            if (!_moveAlongPath.PathReady)
                return;

            // On expiry, being still within 10 units means another retreat, and otherwise the NPC
            // heads back toward the side point.
            if (_timeSinceCalculatedPath > decisionTime)
            {
                if (TooNearToTheTarget())
                    CalculatePathAway();
                else
                    CalculatePath();
            }

            else
                _timeSinceCalculatedPath += Time.deltaTime;

            _selector.FaceTo(_brain.GetTarget().transform);
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _moveAlongPath.Update();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            _moveAlongPath.DrawGizmos(false);
        }

        /// <summary>
        /// Distance is measured in 2D, so z is ignored.
        /// </summary>
        private bool TooNearToTheTarget() => Vector2.Distance(_selector.Position, _target.Position) < NEAR_DISTANCE;

        [NotNull]
        private string GetCurrentWalkAnimation()
        {
            int fd = _selector.FacingDir;
            Vector2Int movement = _moveAlongPath.GetCurrentMovementDirection();

            // No horizontal movement keeps the current clip playing.
            if (movement.x == 0)
                return _clipAnimator.CurrentClipName;

            // Movement opposite to facing selects the backwards walk clip.
            return fd != movement.x ? walkBackwardsAnimation : walkAnimation;

        }

        private void CreateMoveAlongPathComponent()
        {
            if (!_seeker || _selector == null)
                return;

            _moveAlongPath = new MoveAlongPath(
                _seeker, _selector,
                OnPathNotAvailable, OnPathCompleted,
                null,
                6f,
                MoveAlongPath.MovementType.CONTINUOUS,
                0.1f, Heuristic.DiagonalManhattan, OnPathReady);
        }

        private void OnPathNotAvailable()
        {
            _brain.OnDecisionNeeded("DecisionTopic_PathNotAvailable");
        }

        private void OnPathCompleted()
        {
            _clipAnimator.PlayAnimation(idleAnimation);
            // Clearing the flag on arrival lets the near check start a new retreat if the target
            // has closed in again.
            _goingAway = false;
        }

        private void OnPathReady()
        {
            _clipAnimator.PlayAnimation(walkAnimation);
        }
    }
}
