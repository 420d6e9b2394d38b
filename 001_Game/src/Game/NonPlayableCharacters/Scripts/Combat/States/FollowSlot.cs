/*
 * Keeps an NPC near the battle grid slot its NpcCombatFSM is attached to. With no slot on entry,
 * it hands the brain an empty decision topic and does nothing more. Otherwise it paths to a random
 * point within one unit of the slot, using a MoveAlongPath built from the Seeker and Selector.
 * Each frame it picks a walk clip by comparing facing to movement and re-paths on a random timer
 * or when it is idle but has drifted off the slot. After standing ready long enough, it asks
 * StageManager to move it to a connected slot, while physics ticks advance the path.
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
    public class FollowSlot : State, IConfigurable<Selector>, IConfigurable<INpcCombatBrain>, IConfigurable<Seeker>, IConfigurable<IClipAnimator>
    {
        public string idleAnimation = "Idle";
        public string walkAnimation = "Walk";
        public string walkBackwardsAnimation = "WalkBackwards";
        public int walkAnimationFps = 12;
        public int runAnimationFps = 18;

        public float distanceToStartRunning = 15f;
        public float walkSpeed = 5f;
        public float runSpeed = 9f;

        private Selector _selector;
        private Seeker _seeker;
        private INpcCombatBrain _brain;
        private IClipAnimator _clipAnimator;
        private MoveAlongPath _moveAlongPath;

        /// <summary>
        /// Seconds, drawn between 1 and 2, after which a fresh random point near the slot is
        /// chosen.
        /// </summary>
        private float decisionTime;

        /// <summary>
        /// Read from the state machine on every access, so it always shows the current slot. The
        /// cast needs an NpcCombatFSM, and the value is tested as a bool, with a missing slot
        /// reading false.
        /// </summary>
        private BattleGridSlot _attachedTo => ((NpcCombatFSM) _selector.CombatStateMachine).attachedSlot;
        private float _timeSinceCalculatedPath;
        /// <summary>
        /// Grows on each frame the slot-move request is not made, ready or not, and is reset only
        /// by a successful request.
        /// </summary>
        private float _timeWithTheSameSlot;
        /// <summary>
        /// Random threshold of 5 to 7 seconds for that time, drawn again on entry and after each
        /// successful move.
        /// </summary>
        private float _timeToRequestNewSlot = 0;

        private const float WALK_NORMAL_SPEED = 5f;
        private const float RUN_NORMAL_SPEED = 9f;

        private Vector3 _targetedPosition;

        /// <summary>
        /// Both Configure overloads try to build the mover because either dependency may arrive
        /// first. The build only happens once both are set.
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

            if (!_attachedTo)
            {
                _brain.OnDecisionNeeded("");
                return;

            }

            decisionTime = UnityEngine.Random.Range(1f, 2f);
            _timeToRequestNewSlot = UnityEngine.Random.Range(5f, 7f);

            CalculatePath();

            _moveAlongPath.DrawGizmos(true);

        }

        private void CalculatePath()
        {
            Vector3 pos = _attachedTo.Position;

            Vector2 rangeX = new Vector2(-1, 1f);
            Vector2 rangeY = new Vector2(-1, 1f);

            Vector3 diff = new Vector3(
                UnityEngine.Random.Range(rangeX.x, rangeX.y),
                UnityEngine.Random.Range(rangeY.x, rangeY.y)
                );


            // Slot position plus up to one unit per axis. For example, a slot at (4, 2) with a
            // drawn offset of (-0.3, 0.7) gives (3.7, 2.7), and z stays 0.
            _targetedPosition = pos + diff;

            _timeSinceCalculatedPath = 0f;
            decisionTime = UnityEngine.Random.Range(1f, 2f);
            _moveAlongPath.Perform(_targetedPosition);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();


            // While moving, the clip follows direction. Once the path is complete, being more than
            // one unit from the slot triggers a new path and ends this frame.
            if (!_moveAlongPath.IsCompleted)
                _clipAnimator.PlayAnimation(GetCurrentWalkAnimation());


            else if (Vector2.Distance(_selector.Position, _attachedTo.Position) > 1f)
            {
                CalculatePath();
                return;

            }


            // Timers and slot requests below pause until the pathfinder has delivered a path.
            if (!_moveAlongPath.PathReady)
                return;

            // On expiry a new path is taken and the timer is not advanced this frame, so the NPC
            // keeps shifting around its slot.
            if (_timeSinceCalculatedPath > decisionTime)
                CalculatePath();

            else
                _timeSinceCalculatedPath += Time.deltaTime;

            // A refused request leaves the time above the threshold, so the request repeats every
            // frame until it succeeds or the NPC stops being ready.
            if (IsReadyToAttack() && _timeWithTheSameSlot > _timeToRequestNewSlot)
            {
                bool success = StageManager.instance.RequestMoveToConnectedSlot(_selector.CombatStateMachine as NpcCombatFSM);
                if (success)
                {
                    _timeWithTheSameSlot = 0f;
                    _timeToRequestNewSlot = UnityEngine.Random.Range(5f, 7f);
                    CalculatePath();
                }
            }
            else
            {

                _timeWithTheSameSlot += Time.deltaTime;
            }

            _selector.FaceTo(_brain.GetTarget().transform);

            // Assigned every frame, so changes to walkSpeed apply mid-path.
            _moveAlongPath.Speed = walkSpeed;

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

        public bool IsReadyToAttack() => Active && _attachedTo && Vector3.Distance(_attachedTo.Position, _selector.Position) < 1f;


        [NotNull]
        private string GetCurrentWalkAnimation()
        {
            int fd = _selector.FacingDir;
            Vector2Int movement = _moveAlongPath.GetCurrentMovementDirection();

            // No horizontal movement keeps the clip already playing, so vertical-only moves don't
            // switch clips.
            if (movement.x == 0)
                return _clipAnimator.CurrentClipName;

            // For example, facing 1 while moving with x -1 gives the backwards clip, and matching
            // signs give the normal walk.
            return fd != movement.x ? walkBackwardsAnimation : walkAnimation;

        }

        private void CreateMoveAlongPathComponent()
        {
            // If either the Seeker or the Selector is still missing, building waits for the other
            // Configure call.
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
        }

        private void OnPathReady()
        {
            _clipAnimator.PlayAnimation(walkAnimation);
        }
    }
}
