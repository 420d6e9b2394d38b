/*
 * The top-level game state machine component. On Awake it initializes a series of game services
 * and loads the profile; Initialize then enters the init state and attaches the event listener.
 * Its GoTo methods switch to a named top-level state, and for playing modes also tell the child
 * PlayingStateMachine which mode to use. Pausing is separate from these switches: it toggles the
 * enabled flag of the pausedState component, and losing window focus pauses when the platform
 * setting allows it.
 */
using DG.Tweening;
using Entities.Services.Time;
using Game.Scripts.GameDirector.Playing;
using Game.GameDirector;
using Game.Save;
using Game.Scene;
using Outriders;
using Services.Files;
using Services.Input;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scripts
{
    public class GameDirectorMachine : StateMachineMB
    {
        /// <summary>
        /// Names passed to SetCurrentState to select a top-level state.
        /// </summary>
        public static class States
        {
            public const string INITIALIZE = "InitState";
            public const string PLAYING = "PlayingStateMachine";
            public const string PAUSED = "Paused";
            public const string NOTIFICATION = "NotificationState";
            public const string GAME_OVER = "GameOver";
        }

        public PausedState pausedState;
        /// <summary>
        /// Set in Awake from Game.Scene.Management.ConsumeCurrentRequest, after InitialSetup has
        /// run.
        /// </summary>
        public ISceneChangeRequest latestSceneChangeRequest;

        private void OnApplicationFocus(bool hasFocus)
        {
            if (!GeneralSettings.playingPlatform.PauseGameWhenLoseFocus)
            {
                return;
            }
            
            // Only losing focus pauses; regaining focus does not resume.
            if (!hasFocus)
            {
                Pause();
            }
        }

        protected override void Awake()
        {
            // The base Awake runs before any service setup here.
            base.Awake();

            InitialSetup();

            latestSceneChangeRequest = Game.Scene.Management.ConsumeCurrentRequest;
        }

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            SetCurrentState(States.INITIALIZE);
            EventListener.Attach(this);
        }

        /// <summary>
        /// Services are set up in this fixed order on every Awake of this component. Only the
        /// profile load inside is guarded by a flag.
        /// </summary>
        private void InitialSetup()
        {
            CauseEffectEventManager.Init();
            Entities.Services.Time.TimeService.Initialize();
            InventoryManager.LoadInventoryInfoFromProfile();
            LoadGameProfile();
            GetComponent<GameDirector.SceneInitializer>().Perform();
            LocalizationManager.Init();
            GamePadStringManager.Init();
            StoryNodesEventManager.Init();
            PauseBehaviour.Load();
            InputService.Enable();
            
            StoryNodesVariablesFunctions.InitStoryNodes();
        }
        
        private static void LoadGameProfile()
        {
            // The flag is static. Once a load completes, later calls skip it, and if
            // LoadFromProfile throws, the flag stays false so the next call retries.
            if (GeneralSettings.profileLoaded) return;
            SaveLoadManager.LoadFromProfile(GeneralSettings.currentProfile);
            GeneralSettings.profileLoaded = true;
        }

        /// <summary>
        /// These checks compare the child machine's current state name against literal strings.
        /// </summary>
        public bool isPlayingExplorationState()
        {
            return PlayingFSM.currentStateName == "ExplorationState";
        }
        public bool isPlayingInGameCinematicState()
        {
            return PlayingFSM.currentStateName == "InGameCinematicState";
        }

        public bool isPlayingCinematicState()
        {
            return PlayingFSM.currentStateName == "CinematicState";
        }
        
        /// <summary>
        /// Each mode switch first enters the PLAYING state and then sets the mode on the child
        /// machine.
        /// </summary>
        public void GoToExplorationState()
        {
            SetCurrentState(States.PLAYING);
            PlayingFSM.SetExplorationMode();
        }

        public void GoToCombatState()
        {
            SetCurrentState(States.PLAYING);
            PlayingFSM.SetCombatMode();
        }

        /// <summary>
        /// Enters PLAYING without changing the child machine's mode.
        /// </summary>
        public void GoToPlayingState()
        {
            SetCurrentState(States.PLAYING);
        }
        
        public void GoToCinematicState()
        {
            SetCurrentState(States.PLAYING);
            PlayingFSM.SetCinematicMode();
        }
        
        public void GoToInGameCinematicState()
        {
            SetCurrentState(States.PLAYING);
            PlayingFSM.SetIngameCinematicMode();
        }
        
        public void GoToBikeMapState()
        {
            SetCurrentState(States.PLAYING);
            PlayingFSM.SetBikeMapMode();
        }
        
        public void GoToBikeFightState()
        {
            SetCurrentState(States.PLAYING);
            PlayingFSM.SetBikeFightMode();
        }
        
        public void GoToNotificationState()
        {
            SetCurrentState(States.NOTIFICATION);
        }
        
        public void GoToGameOver()
        {
            SetCurrentState(States.GAME_OVER);
        }

        /// <summary>
        /// Looked up with GetComponentInChildren on every access, and null if no child has one.
        /// </summary>
        public PlayingStateMachine PlayingFSM => GetComponentInChildren<PlayingStateMachine>();

        /// <summary>
        /// Pause and Resume only toggle the component's enabled flag; the pause behaviour itself
        /// lives in PausedState.
        /// </summary>
        public void Pause()
        {
            pausedState.enabled = true;
        }

        public void Resume()
        {
            pausedState.enabled = false;
        }

        /// <summary>
        /// Reads the same enabled flag that Pause and Resume set, independent of the current state
        /// name.
        /// </summary>
        public bool IsGamePaused()
        {
            return pausedState.enabled;
        }

        public void DisableMenuInput()
        {
            pausedState.DisableMenuInput();
        }
    }
}
