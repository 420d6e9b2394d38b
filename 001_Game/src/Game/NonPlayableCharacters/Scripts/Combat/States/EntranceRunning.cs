/*
 * Runs the NPC a fixed distance forward along its facing direction when the state is entered,
 * plays the configured animation, and asks the brain for a decision when the path completes or
 * cannot be found. Movement advances in fixed updates through a MoveAlongPath helper that is built
 * once both Selector and Seeker are configured, so entering needs both, and movementSpeed is read
 * at that moment.
 */
using Game.Scripts.Components.ClipAnimators;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.NonPlayableCharacters.Scripts.Combat.States
{
    using Game.Combat;
    using Game.Combat.Common;
    using Pathfinding;

    public class EntranceRunning : State, IConfigurable<IClipAnimator>, IConfigurable<Selector>,
        IConfigurable<INpcCombatBrain>, IConfigurable<Seeker>
    {
        public float movementSpeed = 12f;
        public string animationName = "Run";
        /// <summary>
        /// Distance along x, in world units, from the position at entry.
        /// </summary>
        private const int DISTANCE_TO_COVER = 20;
        private IClipAnimator _clipAnimator;
        private Selector _selector;
        private float _destinationX;
        private MoveAlongPath _path;
        private Seeker _seeker;
        private INpcCombatBrain _brain;

        public void Configure(IClipAnimator dependency)
        {
            _clipAnimator = dependency;
        }

        public void Configure(Selector dependency)
        {
            _selector = dependency;
            InstantiateMoveAlongPath();
        }

        public void Configure(INpcCombatBrain dependency)
        {
            _brain = dependency;
        }

        public void Configure(Seeker dependency)
        {
            _seeker = dependency;
            InstantiateMoveAlongPath();
        }

        private void InstantiateMoveAlongPath()
        {
            // Whichever of Selector or Seeker arrives second creates the helper; until then this
            // returns.
            if (!_seeker || _selector == null)
                return;

            _path = new MoveAlongPath(_seeker, _selector, OnPathNotAvailable,
                OnPathCompleted, null, movementSpeed, MoveAlongPath.MovementType.CONTINUOUS,
                0.1f, Heuristic.DiagonalManhattan);
        }

        private void OnPathNotAvailable()
        {
            _brain.OnDecisionNeeded("DecisionTopic_PathNotAvailable");
        }

        private void OnPathCompleted()
        {
            _brain.OnDecisionNeeded("DecisionTopic_PathCompleted");
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            Vector3 position = _selector.Position;
            // At x = 4 with FacingDir -1 the destination is x = -16, with the same y and z.
            Vector3 destination = new Vector3(position.x + DISTANCE_TO_COVER * _selector.FacingDir, position.y,
                position.z);
            _path.Perform(destination);
            _clipAnimator.PlayAnimation(animationName);
        }

        public override void PerformFixedUpdate()
        {
            base.PerformFixedUpdate();
            _path.Update();
        }
    }
}
