/*
 * Runs the live hacking round. The Configure calls supply the descriptor, node listener, time
 * callback, director and button bar. On a fresh entry it picks a time handler, builds a Movement
 * over the grid nodes starting at the current node, and shows the content. A back transition
 * restores only the sound and buttons and keeps the earlier round. Each frame it checks cancel,
 * ticks the timer and forwards at most one direction press to Movement.
 */
using Game.Combat.Common;
using Game.Terminal.Hacking.GameComponents;
using static Assets.Game.Terminal.Terminal;
using Game.Terminal.Terminals;
using Services.Audio;
using Services.Input;
using Services.Input.Handlers;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Terminal.Hacking.GameStates
{
    public class Playing : State, IConfigurable<TerminalContent>,
        IConfigurable<Assets.Game.Terminal.Hacking.INodeListener>,
        IConfigurable<ITimeCallbackHandler>,
        IConfigurable<IHackingGameDirector>,
        IConfigurable<ButtonsHandler>
    {
        /// <summary>
        /// numRows and numCols are passed to Movement together with the node array.
        /// </summary>
        public int numRows = 10;
        public int numCols = 10;
        public int initialNodeIndex = 0;

        /// <summary>
        /// These handlers are static, so one instance of each is shared by every Playing state.
        /// Initialize overwrites its fields on each fresh entry.
        /// </summary>
        private static readonly TimeTrial TimeTrialHandler = new TimeTrial();

        private static readonly InfiniteTime InfiniteTimeHandler = new InfiniteTime();

        private GameObject _content;
        private GameObject _helperButtons;
        private Assets.Game.Terminal.Hacking.Movement _movement;

        private int conqueredNodesCount = 0;
        
        private Content.HackingDescriptor _hackingDescriptor;
        private IHackingGameDirector _director;
        private IUIHandler _input;

        private const string GRID_PATH = "Content/Grid";
        private Transform _grid;
        private ButtonsHandler _buttonsHandler;

        private IHackingTimeHandler _gameTimeHandler;
        private ITimeCallbackHandler _timeCallbackHandler;
        private Assets.Game.Terminal.Hacking.INodeListener _nodeListener;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            _input = InputService.HandlerForTerminal;
        }

        public void Configure(IHackingGameDirector dependency)
        {
            _director = dependency;
        }

        public void Configure(ButtonsHandler dependency)
        {
            _buttonsHandler = dependency;
            // Both this overload and the TerminalContent one hide the buttons. The guards in
            // HideHelperButtons let either overload run before the other has set its field.
            HideHelperButtons();
        }

        public void Configure(TerminalContent dependency)
        {
            _hackingDescriptor = dependency.hacking;
            _content = ParentStateMachineMb.transform.Find("Content").gameObject;
            _helperButtons = _content.transform.Find("Buttons").gameObject;
            HideHelperButtons();
        }

        public void Configure(ITimeCallbackHandler dependency)
        {
            _timeCallbackHandler = dependency;
        }

        public void Configure(Assets.Game.Terminal.Hacking.INodeListener dependency)
        {
            _nodeListener = dependency;
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);
            PlayHackingGameSound();
            ShowHelperButtons();

            // A true flag returns here and keeps the existing time handler and Movement, so the
            // round carries on where it was.
            var isBackTransition = bundle.GetBoolean();
            if (isBackTransition)
            {
                return;
            }
            LoadTimeHandler();
            GenerateMovement();
            StartGame();
        }

        private void GenerateMovement()
        {
            var parentOfThisMachine = ParentStateMachineMb.transform;
            _grid = parentOfThisMachine.Find(GRID_PATH).transform;
            var currentIndex = 0;
            // Scans the children in order for the first CURRENT node. If none is found, index 0 is
            // used.
            for (int i = 0, count = _grid.childCount; i < count; i++)
            {
                var node = _grid.GetChild(i).GetComponent<Node>();
                if (node.IsCurrent)
                {
                    currentIndex = i;
                    break;
                }
            }
            _movement = new Assets.Game.Terminal.Hacking.Movement(_grid.GetComponentsInChildren<INode>(), currentIndex, numRows,
                numCols, _nodeListener);
        }

        private void StartGame()
        {
            _content.SetActive(true);
            PlayOpenDialogSound();
        }

        public override void PerformUpdate()
        {
            base.PerformUpdate();
            // Cancel is checked first and returns, so the timer does not advance on that frame.
            if (_input.cancelIsPressedDown)
            {
                _director.OnCancelGameRequest();
                return;
            }

            _gameTimeHandler.Update(Time.deltaTime);
            // Only one direction is handled per frame, with priority right, left, up, down.
            // Movement.Update runs only on frames with no direction press.
            if (_input.rightIsPressedDown)
            {
                _movement.MoveToRight();
            }
            else if (_input.leftIsPressedDown)
            {
                _movement.MoveToLeft();
            }
            else if (_input.upIsPressedDown)
            {
                _movement.MoveToTop();
            }
            else if (_input.downIsPressedDown)
            {
                _movement.MoveToBottom();
            }
            else
            {
                _movement.Update();
            }
        }

        public override void PerformExit()
        {
            base.PerformExit();
            StopHackingGameSound();
            HideHelperButtons();
        }

        private void OnDestroy()
        {
            // Stops the transfer sound when the object is destroyed, which also covers the case
            // where PerformExit never ran.
            StopHackingGameSound();
        }

        private void LoadTimeHandler()
        { 
            // Without a descriptor or callback, any previously assigned handler stays in place.
            if (_hackingDescriptor == null || _timeCallbackHandler == null)
            {
                return;
            }
            
            if (_hackingDescriptor.IsGameTrial)
            {
                _gameTimeHandler = TimeTrialHandler;
            }
            else
            {
                _gameTimeHandler = InfiniteTimeHandler;
            }

            // The same seconds value goes to either handler. The Time transform is looked up under
            // Content.
            _gameTimeHandler.Initialize(_content.transform.Find("Time"), _hackingDescriptor.secondsToComplete, _timeCallbackHandler);
        }

        private static void PlayOpenDialogSound()
        {
            AudioService.PlaySound("UI_OpenDialog");
        }

        private static void PlayHackingGameSound()
        {
            AudioService.PlaySound("UIT_DataTransfer");
        }

        private static void StopHackingGameSound()
        {
            AudioService.PlaySound("UIT_DataTransfer_STOP");
        }

        private void ShowHelperButtons()
        {
            _helperButtons.SetActive(true);
            _buttonsHandler.EnableOnlyBackButton("hack_abort");
        }

        private void HideHelperButtons()
        {
            // Uses Unity's object test, which is false for a missing or destroyed GameObject.
            if (_helperButtons)
            {
                _helperButtons.SetActive(false);
            }

            _buttonsHandler?.DisableBothButtons();
        }
    }
}
