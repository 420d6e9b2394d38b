/*
 * Builds a fresh grid on entry and hands off at once. It resets the grid position, generates nodes
 * from a randomly chosen level, and re-marks the current node. It then fills the time bar and
 * switches the parent machine to AnimatingGrid or Playing, depending on the bundle's flag. The
 * descriptor must be configured before entry.
 */
using Game.Terminal.Content;
using Game.Terminal.Terminals;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Combat.Common;

namespace Game.Terminal.Hacking.GameStates
{
    public class PreparingGrid : State, IConfigurable<TerminalContent>
    {
        private readonly Vector3 _initialGridPos = new Vector3(0f, -3f, 0f);
        private Transform _grid;
        private const string GRID_PATH = "Content/Grid";
        private HackingDescriptor _hackingDescriptor;
        private const int _lastLevelIndex = -1;
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            var parentOfThisMachine = ParentStateMachineMb.transform;
            _grid = parentOfThisMachine.Find(GRID_PATH).transform;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            GenerateGrid();
            ResetTimeUI();
            var isBackTransition = bundle.GetBoolean();
            // The bool is read after generation and picks the next state: true leads to
            // AnimatingGrid, false to Playing.
            ParentStateMachineMb.SetCurrentState(isBackTransition ? "AnimatingGrid" : "Playing");
        }

        private void GenerateGrid()
        {
            var nodePrefab = ParentStateMachineMb.transform.Find("Content/ExampleNode").gameObject;
            _grid.localPosition = _initialGridPos;
            GridGenerator.Generate(_grid, nodePrefab, GetRandomLevel());
            foreach (var node in _grid.GetComponentsInChildren<Node>())
            {
                if (node.IsCurrent)
                {
                    // SetCurrent reapplies the colour and the animated elevation of the first
                    // CURRENT node the generator produced.
                    node.SetCurrent();
                    break;
                }
            }

            if (!_hackingDescriptor.IsGameTrial)
            {
                // Non-trial games raise the grid one unit, from y -3 to -2.
                MoveUpGrid();
            }
        }

        private void ResetTimeUI()
        {
            var timeUi = ParentStateMachineMb.transform.Find("Content/Time").GetComponent<TimeUI>();
            // Reset restores the full bar of 95 blocks.
            timeUi.Reset();
        }

        private Level GetRandomLevel()
        {
            int levelsCount = _hackingDescriptor.levels.Length;
            if (levelsCount == 0)
            {
                return _hackingDescriptor.levels[0];
            }
            
            int randomLevelIndex = _lastLevelIndex;
            while (randomLevelIndex == _lastLevelIndex)
            {
                // Random.Range with ints excludes the upper bound, giving 0 to levelsCount - 1.
                // Because the sentinel is -1, the loop body runs exactly once.
                randomLevelIndex = Random.Range(0, levelsCount);
            }

            return _hackingDescriptor.levels[randomLevelIndex];
        }

        public void Configure(TerminalContent dependency)
        {
            _hackingDescriptor = dependency.hacking;
        }

        private void MoveUpGrid()
        {
            var position = _grid.localPosition;
            position.y += 1;
            _grid.localPosition = position;
        }
    }
}
