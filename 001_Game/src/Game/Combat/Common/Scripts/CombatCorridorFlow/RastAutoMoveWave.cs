/*
 * Moves the player to a target point as a corridor wave and completes when they arrive. Prepare
 * caches the player. It then either builds a path-following handler for the combat machine's
 * "AutoHandled" state, or recenters the first grid graph on the target and rescans it. StartWave
 * hands the player to that handler or to the exploration machine's auto move. PerformUpdate does
 * nothing; IsCompleted polls either the handler's flag or the distance to the target.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Player.Scripts.AutoHandled;
using Game.Player;
using Game.Scripts.Components.ClipAnimators;
using Pathfinding;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public class RastAutoMoveWave : CorridorWave
    {
        public Transform targetTr;
        
        [Tooltip("If this is active will use the AutoHandled state of the combat fsm instead of the automove state of the exploration fsm")]
        public bool useAutoHandledMode;

        private PlayerStatesMachine _player;
        private Transform _playerTr;
        private AutoMove _autoMove;

        public override void Prepare()
        {
            _player = SelectorsManager.Player;
            _playerTr = _player.transform;

            if (useAutoHandledMode)
            {
                _autoMove = new AutoMove(transform, _player.CombatFSM._selector, targetTr.position);
                return;
            }

           // The first graph is taken as a grid graph and moved so the target lies at its center
           // before scanning.
           var gridGraph = SelectorsManager.AStarPath.graphs[0] as GridGraph;
           gridGraph.center = targetTr.position;
           gridGraph.Scan();
        }

        public override void StartWave()
        {
            // Zeroes the sprite's local height before the move starts.
            Vector3 pos = _player.CombatFSM._selector.spriteTr.localPosition;
            pos.y = 0;
            _player.CombatFSM._selector.spriteTr.localPosition = pos;
            
            if (useAutoHandledMode)
            {
                // The handler reaches the "AutoHandled" state inside the data bundle.
                var databundle = DataBundle.Create().PutObject(_autoMove);
                _player.CombatFSM.SetCurrentState("AutoHandled", databundle);
            }
            else
            {
                _player.SetExplorationMode();
                _player.ExploreFSM.GoToPlayerExploreAutoMove(targetTr.gameObject, "");
            }
        }

        public override void PerformUpdate()
        {
        }

        /// <summary>
        /// Clearing the handler makes IsCompleted false again in auto-handled mode.
        /// </summary>
        public override void OnFinished()
        {
            _autoMove = null;
        }

        public override bool IsCompleted()
        {
            if (useAutoHandledMode)
            {
                return _autoMove != null && _autoMove.IsCompleted;
            }
            
            // In exploration mode, arrival means being within 0.1 units of the target.
            return Vector3.Distance(_playerTr.position, targetTr.position) <= 0.1f;
        }

        /// <summary>
        /// Handler run by the "AutoHandled" state. Its constructor faces the player toward the
        /// destination and builds the path mover: the no-path callback logs an error, and the
        /// arrival callback plays "Idle" and sets IsCompleted. OnEnter plays "Walk" and starts the
        /// path, OnUpdate advances it, and OnExit hides its gizmos.
        /// </summary>
        private class AutoMove : IHandler
        {
            private readonly MoveAlongPath _moveAlongPath;
            private readonly Vector3 _destination;
            private Transform _holder;

            public bool IsCompleted { get; private set; }

            public AutoMove(Object holder, Selector selector, Vector3 destination)
            {
                _destination = destination;
                selector.FaceTo(destination);
                _moveAlongPath = new MoveAlongPath(selector.RootTr.GetComponent<Seeker>(), selector, () =>
                {
                    Debug.LogError($"NO PATH FOR AUTO MOVE {holder.name}");
                }, () =>
                {
                    selector.SpriteAnimator.Play("Idle");
                    IsCompleted = true;
                }, null, 6f, MoveAlongPath.MovementType.CONTINUOUS, 0.1f, Heuristic.DiagonalManhattan, null);
            }

            public void OnEnter(Selector selector, IClipAnimator clipAnimator)
            {
                selector.SpriteAnimator.Play("Walk");
                _moveAlongPath.Perform(_destination);
                _moveAlongPath.DrawGizmos(true);
            }

            public void OnUpdate(Selector selector, IClipAnimator clipAnimator)
            {
                _moveAlongPath.Update();
            }

            public void OnExit(Selector selector, IClipAnimator clipAnimator)
            {
                _moveAlongPath.DrawGizmos(false);
            }
        }
    }
}
