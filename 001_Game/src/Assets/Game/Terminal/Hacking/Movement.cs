/*
 * Moves a cursor across a grid of nodes stored row by row in a flat array, sliding in one
 * direction until a blocker or the grid edge. A Move call picks the stopping index, conquers the
 * start node and marks the slide active. Update then waits 0.1 s on the time counter, conquers the
 * current node and steps one cell, repeating until it reaches that index or lands on a target
 * node. A listener hears of each conquered node, a reached target and a finished slide. Moves are
 * ignored while a slide is active.
 */
using UnityEngine;

namespace Assets.Game.Terminal.Hacking
{
    public class Movement
    {
        public int CurrentIndex { get; private set; }

        /// <summary>
        /// Stays -1 until the first move picks a stopping index.
        /// </summary>
        private int _destinationIndex = -1;

        private readonly global::Game.Terminal.Hacking.INode[] _nodes;
        private bool _active;
        private Vector2Int _currentDir = Vector2Int.zero;

        private readonly int _numRows;
        private readonly int _numCols;

        /// <summary>
        /// Seconds between two steps of a slide.
        /// </summary>
        private const float _timeToWaitBetweenNodeAnimationFinish = .1f;

        private readonly ITimeCounter _timeCounter;
        private readonly INodeListener _nodeListener;

        public Movement(global::Game.Terminal.Hacking.INode[] nodes, int initialIndex, int numRows, int numCols,
            INodeListener nodeListener, ITimeCounter counter = null)
        {
            _nodes = nodes;
            _numRows = numRows;
            _numCols = numCols;
            CurrentIndex = initialIndex;

            if (counter == null)
            {
                // Without an injected counter, the built-in accumulator is used.
                counter = new TimeCounter();
            }

            _timeCounter = counter;
            _timeCounter.SetWaitTime(_timeToWaitBetweenNodeAnimationFinish);
            _nodeListener = nodeListener;
        }

        public global::Game.Terminal.Hacking.INode CurrentNode => _nodes[CurrentIndex];

        /// <summary>
        /// Example with 4 columns: index 6 is row 1, column 6 - 4 = 2.
        /// </summary>
        private int CurrentColumn => CurrentIndex - CurrentRow * _numCols;

        /// <summary>
        /// Integer division already floors non-negative indices, so FloorToInt receives a whole
        /// number.
        /// </summary>
        private int CurrentRow => Mathf.FloorToInt(CurrentIndex / _numCols);

        private int TotalNodes => _numCols * _numRows;

        public void MoveToRight()
        {
            if (_active) return;

            _currentDir = Vector2Int.right;
            _active = true;
            // The destination is fixed here at the start; blockers are only examined by this scan,
            // not during the slide.
            _destinationIndex = LimitNodeOnTheRight();
            ConquerCurrentNode();
        }

        public void MoveToLeft()
        {
            if (_active) return;

            _currentDir = Vector2Int.left;
            _active = true;
            _destinationIndex = LimitNodeOnTheLeft();
            ConquerCurrentNode();
        }

        public void MoveToTop()
        {
            if (_active) return;

            // The vertical step is _numCols indices, which is exactly one row in the row-major layout.
            _currentDir = new Vector2Int(0, -_numCols);
            _active = true;
            _destinationIndex = LimitNodeOnTop();
            ConquerCurrentNode();
        }

        public void MoveToBottom()
        {
            if (_active) return;

            _currentDir = new Vector2Int(0, _numCols);
            _active = true;
            _destinationIndex = LimitNodeOnBottom();
            ConquerCurrentNode();
        }

        public void Update()
        {
            if (!_active) return;

            if (!_timeCounter.AccumulateTime(Entities.Services.Time.TimeService.DeltaTime))
                return;

            _timeCounter.ResetAccumulatedTime();
            ConquerCurrentNode();

            // Reaching the destination stops the slide before stepping; the final node was
            // conquered just above and becomes current.
            if (CurrentIndex == _destinationIndex)
            {
                _active = false;
                CurrentNode.SetCurrent();
                _nodeListener.OnHit();
                return;
            }

            // Only one direction component is non-zero, so these two calls together move one cell
            // horizontally or one row vertically.
            PointToNextColumn();
            PointToNextRow();
            // Landing on a target ends the slide early with OnNodeObjectiveReached instead of
            // OnHit. Because Update stops afterwards, the target node is made current but not
            // conquered by this class.
            CheckTargetReached();
            CurrentNode.SetCurrent();
        }

        private void ConquerCurrentNode()
        {
            CurrentNode.Conquer();
            _nodeListener.OnNodeConquered(CurrentNode);
        }

        private void PointToNextColumn()
        {
            CurrentIndex += _currentDir.x;
        }

        private void PointToNextRow()
        {
            CurrentIndex += _currentDir.y;
        }

        private void CheckTargetReached()
        {
            if (!CurrentNode.IsTarget) return;

            _active = false;
            _nodeListener.OnNodeObjectiveReached();
        }

        private int LimitNodeOnTheRight()
        {
            // Example with 4 columns at index 5: the scan covers 5 to 7. A blocker at 7 gives 6;
            // with no blocker, i ends at 8 and the result is 7, the row's last node.
            int i = CurrentIndex;

            for (var destinationRowNumber = _numCols * (CurrentRow + 1); i < destinationRowNumber; i++)
            {
                if (_nodes[i].IsBlocker)
                {
                    return i - 1;
                }
            }

            return i - 1;
        }

        private int LimitNodeOnTheLeft()
        {
            int i = CurrentIndex;
            // Scans down to the row's first index; with no blocker, i ends one below it and i + 1
            // is that first node.
            for (var destinationRowNumber = CurrentRow * _numCols; i >= destinationRowNumber; i--)
            {
                if (_nodes[i].IsBlocker)
                {
                    return i + 1;
                }
            }

            return i + 1;
        }

        private int LimitNodeOnTop()
        {
            int i = CurrentIndex;
            // The loop lower bound is this column's node in the first row.
            var destinationRowNumber = i - (CurrentRow * _numCols);

            // Example with 4 columns at index 9: the loop checks 9, 5 and 1. A blocker at 5 gives
            // 9; with none, i ends at -3 and the result is 1.
            while (i >= destinationRowNumber)
            {
                if (_nodes[i].IsBlocker)
                {
                    return i + _numCols;
                }

                i -= _numCols;
            }

            return i + _numCols;
        }

        private int LimitNodeOnBottom()
        {
            int i = CurrentIndex;
            // The bound is this column's node in the last row. Example with 3 rows and 4 columns
            // at index 1: the loop checks 1, 5 and 9, and returns 9 when there is no blocker.
            var destinationRowNumber = _numCols * (_numRows - 1) + CurrentColumn;

            while (i <= destinationRowNumber)
            {
                if (_nodes[i].IsBlocker)
                {
                    return i - _numCols;
                }

                i += _numCols;
            }

            return i - _numCols;
        }
    }

    /// <summary>
    /// Accumulates frame time until a wait is reached. It never resets itself, so the caller must
    /// reset after each success, or every later call returns true.
    /// </summary>
    public class TimeCounter : ITimeCounter
    {
        private float accumulatedTime;
        private float waitTime;

        public void SetWaitTime(float waitTime)
        {
            this.waitTime = waitTime;
        }

        public bool AccumulateTime(float deltaTime)
        {
            accumulatedTime += deltaTime;
            // Before SetWaitTime the wait is 0, so any call returns true.
            return accumulatedTime >= waitTime;
        }

        public void ResetAccumulatedTime()
        {
            accumulatedTime = 0f;
        }
    }
}
