/*
 * Plays the drop-in of the hacking grid. On entry the time bar and every node sprite are lifted
 * out of view. A DOTween sequence then lands the ordinary nodes, then the current node, then the
 * time bar in trial games, and finally tells the director the intro is done. Initialize must run
 * first to resolve the Grid and Time transforms, and the Configure calls supply the descriptor and
 * the director.
 */
using DG.Tweening;
using Game.Combat.Common;
using Game.Terminal.Content;
using Game.Terminal.Terminals;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Terminal.Hacking.GameStates
{
    public class AnimatingGrid : State, IConfigurable<TerminalContent>, IConfigurable<IHackingGameDirector>
    {
        private const string GRID_PATH = "Content/Grid";
        private IHackingGameDirector _hackingGameDirector;

        private HackingDescriptor _hackingDescriptor;
        private Transform _grid;
        private Transform _time;
        private float _initialTimeYPos;
        
        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            _grid = ParentStateMachineMb.transform.Find(GRID_PATH);
            _time = ParentStateMachineMb.transform.Find("Content/Time");
        }

        public void Configure(TerminalContent dependency)
        {
            _hackingDescriptor = dependency.hacking;
        }

        public void Configure(IHackingGameDirector dependency)
        {
            _hackingGameDirector = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            // The grid stays hidden while the node sprites are moved up, then it is shown with
            // them already lifted.
            _grid.gameObject.SetActive(false);

            PrepareTimeForEntrance();
            PrepareNodesForEntrance();
            
            _time.gameObject.SetActive(true);
            _grid.gameObject.SetActive(true);

            AnimateGameElements();
        }
        
        private void PrepareNodesForEntrance()
        {
            // Clears the shared flag so that only the first node to land in this entrance plays
            // the load sound.
            Node.ResetAudioTriggerFlag();
            for (int i = 0, count = _grid.childCount; i < count; i++)
            {
                var node = _grid.GetChild(i).GetComponent<Node>();
                node.PrepareForEntranceAnimation();
            }
        }

        private void AnimateGameElements()
        {
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(1f);

            Node theLastNode = null;
            for (int i = 0, count = _grid.childCount; i < count; i++)
            {
                var node = _grid.GetChild(i).GetComponent<Node>();
                if (node.state == Node.State.CURRENT)
                {
                    theLastNode = node;
                }
                else
                {
                    // Join places each tween at the start of the one-second interval, so all
                    // non-current nodes fall together from time 0, each taking 0.1 to 1 s.
                    sequence.Join(node.EntranceAnimation());
                }
            }
            // Append puts the current node after the interval block, so it lands at about the
            // one-second mark, after the others.
            sequence.Append(theLastNode.EntranceAnimationAsInitial());
            
            if (_hackingDescriptor.IsGameTrial)
            {
                // In non-trial games the time bar is left 20 units above its spot.
                sequence.Append(_time.DOLocalMoveY(_initialTimeYPos, 0.2f));
            }
            
            sequence.OnComplete(() => _hackingGameDirector.OnInitialAnimationCompleted());
        }

        private void PrepareTimeForEntrance()
        {
            var localPosition = _time.localPosition;
            // The bar always returns to -2, wherever it started. For example, a bar at -2 is
            // lifted to 18 and then tweened back to -2 in 0.2 s.
            _initialTimeYPos = -2f;
            localPosition += new Vector3(0, 20f, 0);
            _time.localPosition = localPosition;
        }
    }
}
