/*
 * Runs a hacking minigame as a nested state machine. Configuration passes the terminal content,
 * camera and buttons handler to ComponentInjector.ConfigureHierarchy, and each child state added
 * is handed this object as its time, node and director callback. Entering shows the Content object
 * and starts at the tutorial or at grid preparation, and the callbacks from the child states then
 * switch between the named states. Reaching the objective freezes updates and reports success half
 * a second later. A cancel is reported only after the exit dialog approves it, and exiting stops
 * the data-transfer sound and hides the content.
 */
using UnityEngine;
using DG.Tweening;
using Services.Audio;
using Game.Combat;
using Game.Combat.Common;
using Game.Terminal.Content;
using Assets.Game.Terminal;
using Game.Combat.Common.Extensions.StateMachineMB;
using Game.Terminal.Hacking.GameComponents;
using ElreZo.StateMachine;
using UnityEngine.Serialization;

namespace Game.Terminal.Hacking
{
    public class Game : StateMachineMB, Assets.Game.Terminal.Hacking.INodeListener, IConfigurable<global::Game.Terminal.Terminals.TerminalContent>, IConfigurable<UnityEngine.Camera>, IConfigurable<IHackingGameCallbackReceiver>, IConfigurable<Assets.Game.Terminal.Terminal.ButtonsHandler>, GameComponents.ITimeCallbackHandler, IHackingGameDirector
    {
        /// <summary>
        /// The child named "Content" is found and hidden only in Configure(TerminalContent), so
        /// that call must come before PerformEnter or PerformExit.
        /// </summary>
        private GameObject _content;
        public bool showTutorial = true;

        private Assets.Game.Terminal.Hacking.Movement _movement;

        /// <summary>
        /// True once the objective is reached. It stops PerformUpdate from ticking the current
        /// state and is cleared on every enter.
        /// </summary>
        private bool _completed;

        private IHackingTimeHandler _gameTimeHandler;

        private IHackingGameCallbackReceiver _hackingGameCallbackReceiver;
        
        private UnityEngine.Camera _camera;

        public static class States
        {
            public const string SHOWING_TUTORIAL = "ShowingTutorial";
            public const string PREPARING_GRID = "PreparingGrid";
            public const string ANIMATING_GRID = "AnimatingGrid";
            public const string PLAYING = "Playing";
            public const string RESET_GAME = "ResetGame";
            public const string SHOWING_EXIT_DIALOG = "ShowingExitDialog";
        }

        public void Configure(global::Game.Terminal.Terminals.TerminalContent dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
            
            _content = transform.Find("Content").gameObject;
            _content.SetActive(false);
        }

        public void Configure(UnityEngine.Camera dependency)
        {
            _camera = dependency;
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        public void Configure(IHackingGameCallbackReceiver dependency)
        {
            _hackingGameCallbackReceiver = dependency;
        }

        public void Configure(Assets.Game.Terminal.Terminal.ButtonsHandler dependency)
        {
            ComponentInjector.ConfigureHierarchy(this, dependency);
        }

        /// <summary>
        /// Each added child state is checked against three configurable interfaces and given this
        /// object for every one it implements, so one state can receive time, node and director
        /// callbacks at once.
        /// </summary>
        protected override void OnStateAdded(IState state)
        {
            base.OnStateAdded(state);

            if (state is IConfigurable<GameComponents.ITimeCallbackHandler> timeCallbackConfigurable)
                timeCallbackConfigurable.Configure(this);

            if (state is IConfigurable<Assets.Game.Terminal.Hacking.INodeListener> nodeListener)
                nodeListener.Configure(this);

            if (state is IConfigurable<IHackingGameDirector> longStateConfigurable)
                longStateConfigurable.Configure(this);
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            _completed = false;
            _content.SetActive(true);

            // With showTutorial off, play starts at grid preparation with the same bundle that
            // OnTutorialViewed sends after the tutorial.
            if (showTutorial)
            {
                SetCurrentState(States.SHOWING_TUTORIAL);
                return;
            }

            SetCurrentState(States.PREPARING_GRID, DataBundle.Create().PutBoolean(true));
        }

        public override void PerformUpdate()
        {
            if (_completed)
                return;

            base.PerformUpdate();
        }

        public override void PerformExit()
        {
            base.PerformExit();
            StopHackingGameSound();
            _content.SetActive(false);
        }

        public void OnNodeConquered(INode node)
        {
            PlayNodeConqueredSound();
        }

        public void OnNodeObjectiveReached()
        {
            // Set first so the playing state stops updating during the delay before success is
            // reported.
            _completed = true;
            
            PlayObjectiveReachedSound();

            // Success reaches the receiver 0.5 s later through a DOTween sequence. If no receiver
            // is configured, the null-conditional call does nothing.
            DOTween.Sequence()
                .AppendInterval(0.5f)
                .AppendCallback(() =>
                {
                    _hackingGameCallbackReceiver?.OnGameSucceed();
                });
        }

        public void OnHit()
        {
            ShakeCamera();
            PlayHitSound();
        }

        private static void StopHackingGameSound()
        {
            AudioService.PlaySound("UIT_DataTransfer_STOP");
        }

        private void ShakeCamera()
        {
            // Uses the camera stored by Configure(Camera), which must have run before any hit.
            global::Game.Combat.Feedback.Shake(_camera.transform, 0.3f, 0.1f, 0.1f, 25);
        }

        private static void PlayObjectiveReachedSound()
        {
            AudioService.PlaySound("UIT_Hack_Success");
        }

        private static void PlayHitSound()
        {
            AudioService.PlaySound("UIT_Hack_BoundaryPeg");
        }

        private static void PlayNodeConqueredSound()
        {
            AudioService.PlaySound("UIT_Hack_Peg");
        }
        
        private static void PlayAntivirusResetSound()
        {
        }

        public void OnInitialAnimationCompleted()
        {
            SetCurrentState(States.PLAYING);
        }

        public void OnTutorialViewed()
        {
            SetCurrentState(States.PREPARING_GRID, DataBundle.Create().PutBoolean(true));
        }

        public void OnAntivirusResetDone()
        {
            SetCurrentState(States.PREPARING_GRID, DataBundle.Create().PutBoolean(true));
        }

        public void OnCancelGameRequest()
        {
            // The literal matches States.SHOWING_EXIT_DIALOG.
            SetCurrentState("ShowingExitDialog");
        }

        public void OnCancelGameRequestApproved()
        {
            // The receiver is called without a null check, so it must be configured before a
            // cancel is approved.
            _hackingGameCallbackReceiver.OnCancelGameRequest();
        }

        public void OnCancelGameRequestDenied()
        {
            // Returns to playing with a true boolean in the bundle, unlike
            // OnInitialAnimationCompleted, which sends no bundle.
            SetCurrentState(States.PLAYING, DataBundle.Create().PutBoolean(true));
        }

        public void OnTimeFinished()
        {
            PlayAntivirusResetSound();
            // ResetGame gets the name of the state to go to afterwards, PreparingGrid, as a string
            // in its bundle.
            SetCurrentState(States.RESET_GAME, DataBundle.Create().PutString(States.PREPARING_GRID));
        }
    }
}
