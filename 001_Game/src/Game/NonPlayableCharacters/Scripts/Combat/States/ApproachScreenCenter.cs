/*
 * Walks the NPC toward a randomized point near the screen center, requesting a new path about
 * every half second, and hands control back to the brain with a decision topic when a random time
 * budget runs out, the path completes or no path can be found. Configure calls inject the
 * dependencies, and the MoveAlongPath helper exists only once both Selector and Seeker are set, so
 * entering needs both. Path requests and facing run in per-frame updates, while movement along the
 * path advances in fixed updates.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Scripts.Components.ClipAnimators;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Scripts.Combat.States
{
    public class ApproachScreenCenter : State, IConfigurable<Selector>, IConfigurable<INpcCombatBrain>,
        IConfigurable<Seeker>, IConfigurable<Game.Scripts.Components.ClipAnimators.IClipAnimator>
    {
        public float movementSpeed = 6f;
        /// <summary>
        /// x and y are the minimum and maximum seconds of the time budget drawn again on each
        /// entry.
        /// </summary>
        private readonly Vector2 decisionInterval = new Vector2(1, 2f);
        private Selector _selector;
        private Seeker _seeker;
        private INpcCombatBrain _brain;
        private IClipAnimator _clipAnimator;
        private MoveAlongPath _moveAlongPath;

        /// <summary>
        /// Compared against TimeSinceStarted; once exceeded, every update asks the brain for a
        /// decision.
        /// </summary>
        private float decisionTime;

        /// <summary>
        /// Frame time accumulated since the last path request; CalculatePath resets it to zero.
        /// </summary>
        private float _timeSinceCalculatedPath;

        private const float PATH_PACE_INTERVAL = 0.5f;

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            CreateMoveAlongPathComponent();
        }

        public void Configure(Seeker dependency)
        {
            _seeker = dependency;
            CreateMoveAlongPathComponent();
        }

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
        }

        /// <summary>
        /// Either Configure order works: the call that arrives first returns here, and the second
        /// one builds the helper.
        /// </summary>
        private void CreateMoveAlongPathComponent()
        {
            if (!_seeker || _selector == null)
                return;

            // movementSpeed is passed by value at creation, so changing the field afterwards does
            // not affect a helper that already exists.
            _moveAlongPath = new MoveAlongPath(_seeker, _selector, OnPathNotAvailable,
                OnPathCompleted, null, movementSpeed, MoveAlongPath.MovementType.CONTINUOUS,
                0.1f, Heuristic.DiagonalManhattan);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            decisionTime = UnityEngine.Random.Range(decisionInterval.x, decisionInterval.y);

            // Idle plays only if a path is already ready from before, and it plays before the new
            // request below is issued.
            if (_moveAlongPath.PathReady)
                _clipAnimator.PlayAnimation("Idle");

            CalculatePath();
            _moveAlongPath.DrawGizmos(true);
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();

            // Once the budget has passed, this update skips path requests and facing and only asks
            // for a decision.
            if (TimeSinceStarted > decisionTime)
            {
                _brain.OnDecisionNeeded("DecisionTopic_DecisionTimePassed");
                return;
            }

            // The accumulator grows only in the else branch, so a frame that requests a path adds
            // no time; with 60 fps a new request comes after roughly 31 frames.
            if (_timeSinceCalculatedPath > PATH_PACE_INTERVAL)
                CalculatePath();
            else
                _timeSinceCalculatedPath += Time.deltaTime;

            if (_moveAlongPath.PathReady)
                _clipAnimator.PlayAnimation("Walk");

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

        private void OnPathNotAvailable()
        {
            // The Active guard stops a callback from the helper from triggering a decision after
            // this state has exited.
            if (Active)
                _brain.OnDecisionNeeded("DecisionTopic_PathNotAvailable");
        }

        private void OnPathCompleted()
        {
            if (Active)
                _brain.OnDecisionNeeded("DecisionTopic_PathCompleted");
        }

        private void CalculatePath()
        {
            var screenBounds = ScreenBounds.Get();

            Vector2 center = screenBounds.center;
           
            // With int arguments Random.Range excludes its maximum, so the x offset is between -3
            // and 2 and the y offset between -5 and 0, which keeps the target at or below the
            // center's height.
            Vector3 destination = new Vector3(center.x + Random.Range(-3, 3), center.y + Random.Range(-5, 1));

            _timeSinceCalculatedPath = 0;
            _moveAlongPath.Perform(destination);
        }
    }
}
