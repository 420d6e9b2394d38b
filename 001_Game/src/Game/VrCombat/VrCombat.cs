/*
 * Top-level state machine for VR combat, and the wave director injected into every child state
 * during Initialize. It tracks the selected scene, which is a Transform with an EnemySet child,
 * and the number of waves passed. The flow is SelectingScene, ShowingBackground, Preparing,
 * Fighting, WaveDone, then Preparing again or GameFinished. RestartGame passes through
 * HidingBackground back to selection. It also moves the player between combat mode and an idle
 * auto-handled mode and shows or hides the life bar. Awake and Start prepare the player, and
 * Initialize loads strings, the save profile and story state before entering selection.
 */
namespace Game.VrCombat {
    using Components;
    using Combat;
    using Combat.Common.Extensions.StateMachineMB;
    using GameGUI.Combat;
    using ElreZo.StateMachine;
    using Player;
    using Combat.Player.Scripts.AutoHandled;
    using Game.Scripts.Components.ClipAnimators;
    using UnityEngine;

    public class VrCombat : StateMachineMB, IWaveDirector {
        public static class States {
            public const string SELECTING_SCENE = "SelectingScene";
            public const string SHOWING_BACKGROUND = "ShowingBackground";
            public const string PREPARING = "Preparing";
            public const string FIGHTING = "Fighting";
            public const string WAVE_DONE = "WaveDone";
            public const string PAUSED = "Paused";
            public const string GAME_FINISHED = "GameFinished";
            public const string HIDING_BACKGROUND = "HidingBackground";
        }

        public Transform scenesTr;
        public PlayerLifeBar playerLifeBar;
        private readonly PlayerAutoHandler _playerAutoHandler = new PlayerAutoHandler();

        /// <summary>
        /// One-based: with no waves passed, the current wave is 1.
        /// </summary>
        public int CurrentWave => WavesPassed + 1;
        public int TotalWaves => SelectedEnemySet.Length;
        public int WavesPassed { get; private set; }
        /// <summary>
        /// With three sequences, the scenario is completed once WavesPassed reaches 3.
        /// </summary>
        public bool IsScenarioCompleted => WavesPassed >= TotalWaves;

        public bool AllScenariosCompleted {
            get {
                for (int i = 0, count = scenesTr.childCount; i < count; i++) {
                    // Every scene under scenesTr must be marked completed in save data; the first
                    // one that is not is logged and gives false.
                    if (!Game.States.VrCombat.SaveOperation.LoadState(scenesTr.GetChild(i).name).completed) {
                        Debug.Log("Scene not completed yet " + scenesTr.GetChild(i).name +
                                  ", cannot unblock achievement");
                        return false;
                    }
                }

                return true;
            }
        }

        private Transform _selectedScene;

        public Transform SelectedScene {
            get => _selectedScene;
            set {
                // The previous set's enemies are disabled before switching, and assigning null
                // clears the enemy set too.
                if (SelectedEnemySet) {
                    SelectedEnemySet.DisableEnemies();
                }

                _selectedScene = value;
                // A selected scene needs a child named EnemySet that carries an EnemySet
                // component.
                SelectedEnemySet = _selectedScene ? value.Find("EnemySet").GetComponent<EnemySet>() : null;
            }
        }

        public EnemySet SelectedEnemySet { get; private set; }

        
        public void OnWaveResultScreenCompleted() {
            // With three waves, three passed gives GameFinished and fewer goes back to Preparing
            // for the next wave.
            var nextState = WavesPassed == SelectedEnemySet.Length ? States.GAME_FINISHED : States.PREPARING;
            SetCurrentState(nextState);
        }

        public void OnWaveCompleted() {
            // Counted before entering WaveDone, so the save written there includes this wave.
            WavesPassed++;
            SetCurrentState(States.WAVE_DONE);
        }

        public void OnPlayerDeath() {
            SetCurrentState(States.GAME_FINISHED);
        }
        
        public void Pause() {
            SetCurrentState(States.PAUSED);
        }

        public void Resume() {
            // False tells Fighting not to spawn the wave again.
            SetCurrentState(States.FIGHTING, DataBundle.Create().PutBoolean(false));
        }

        public void Exit() {
            UnsetCurrentState();
            Scene.Management.LoadPrevious(Scene.Management.TransitionType.ZigZagVertical);
        }

        public void RestartGame() {
            // The wave count is reset before HidingBackground clears the scene.
            WavesPassed = 0;
            SetCurrentState(States.HIDING_BACKGROUND);
        }

        public void SetPlayerInCombatMode() {
            playerLifeBar.gameObject.SetActive(true);
            // Combat mode is switched only when the player is currently auto-handled.
            if (SelectorsManager.Player.CombatFSM.currentStateName == "AutoHandled") {
                SelectorsManager.Player.SetCombatMode(false, true);
            }

            playerLifeBar.ForceAppear(true);
        }

        public void DisablePlayerFromCombatMode() {
            // The shared handler below keeps the player idle outside combat.
            SelectorsManager.Player.CombatFSM.GoToAutoHandled(_playerAutoHandler);
            playerLifeBar.ForceDisappear();
        }

        protected override void Awake() {
            base.Awake();
            SelectorsManager.UpdateInfo();
            SelectorsManager.Player.InitFunction();
        }

        protected override void Start() {
            base.Start();
            playerLifeBar.gameObject.SetActive(false);
            playerLifeBar.ForceDisappear(false);

            var player = SelectorsManager.Player;
            player.SetCombatMode(false, false);
            player.CombatFSM.GoToAutoHandled(null);
        }


        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            LocalizationManager.LoadLocalizedText(LoadCommonStringsFileName());
            LocalizationManager.LoadLocalizedText(VrCombatStringsFileName());
            // Injection happens before the first SetCurrentState, so child states have the
            // director when they are entered.
            ComponentInjector.ConfigureHierarchy(this, (IWaveDirector) this);

            // The profile and story state are loaded before selection reads scene progress and
            // story steps.
            SaveLoadManager.LoadFromProfile(GeneralSettings.currentProfile);
            StoryStepManager.instance.UpdateStoryObjects();
            SetCurrentState(States.SELECTING_SCENE);
            SelectorsManager.CameraGroup.OrthographicSize = 9;
        }
        

        private static string LoadCommonStringsFileName() {
            return GeneralSettings.currentLanguage + "_common";
        }

        private static string VrCombatStringsFileName() {
            return GeneralSettings.currentLanguage + "_VrCombat";
        }
    }

    /// <summary>
    /// Auto-handled behaviour for the player outside combat: on entry the sprite offset is reset
    /// and the Idle animation plays, and update and exit do nothing.
    /// </summary>
    class PlayerAutoHandler : IHandler {
        public void OnEnter(Selector selector, IClipAnimator clipAnimator) {
            selector.spriteTr.localPosition = Vector3.zero;
            clipAnimator.PlayAnimation("Idle", 0, -1);
        }

        public void OnUpdate(Selector selector, IClipAnimator clipAnimator) {
            
        }

        public void OnExit(Selector selector, IClipAnimator clipAnimator) {
        }
    }
}
