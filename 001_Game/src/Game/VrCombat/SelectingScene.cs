/*
 * Lets the player choose a VR combat scenario from a row of miniatures. On entry it resets the
 * player's position, health and special attack, clears the director's selected scene and puts the
 * player back in auto-handled mode. It then refreshes each miniature's completed and unknown
 * status from save data and story progress, and highlights the one at the stored index. Left and
 * right move the highlight with wrap-around and cancel leaves through the director. Submit either
 * plays the selection animation and then hands the chosen background to "ShowingBackground", or
 * plays a rejection animation. Children of Miniatures and Backgrounds are paired by sibling index,
 * so both need the same count and order.
 */
namespace Game.VrCombat {
    using Game.Combat;
    using Game.States.VrCombat;
    using Services.Audio;
    using Services.Input;
    using Services.Input.Handlers;
    using ElreZo.StateMachine;
    using UnityEngine;
    using Miniature = Game.VrCombat.Scripts.Components.Miniature;

    public class SelectingScene : State, Game.Combat.Common.IConfigurable<IWaveDirector> {
        public Canvas canvas;
        public Transform bgContainers;
        public Sprite notKnownSceneSprite;
        public Material sharedTeleportMaterial;
        
        /// <summary>
        /// Shared index into the Miniatures and Backgrounds children, kept across entries so the
        /// last highlighted scenario is still selected when the menu reopens.
        /// </summary>
        private int index;
        private IUIHandler _input;
        private IWaveDirector _director;
        /// <summary>
        /// Set on a valid submit to ignore further input while the selection animation runs, and
        /// cleared on every entry.
        /// </summary>
        private bool _alreadySelected;
        /// <summary>
        /// Each access runs Find again, so the named children must exist whenever these properties
        /// are read.
        /// </summary>
        private Transform CurrentScene => bgContainers.Find("Backgrounds").GetChild(index);
        private Transform VrBackground => bgContainers.Find("VrBackground");
        private Transform Backgrounds => bgContainers.Find("Backgrounds");
        private Transform Miniatures => canvas.transform.Find("Miniatures");

        public void Configure(IWaveDirector dependency) {
            _director = dependency;
        }

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            canvas.gameObject.SetActive(false);
        }


        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);
            // Cleared first so input works again after returning from a finished or abandoned
            // scenario.
            _alreadySelected = false;
            PutPlayerOnInitialPosition();
            RestorePlayerHealth();
            UnSelectPreviousScene();
            // All highlights are cleared first, and EnableCurrentBackground below highlights only
            // the stored index.
            DeselectAllMiniatures();
            DisableAllBackground();
            ShowSceneStatus();

            VrBackground.gameObject.SetActive(true);
            _input = InputService.HandlerForUI;
            canvas.gameObject.SetActive(true);
            EnableCurrentBackground();
            _director.DisablePlayerFromCombatMode();
            // Empties the player's special attack level so it does not carry into the next
            // scenario.
            SelectorsManager.Player.CombatFSM.specialAttackLevel.Empty();
            AudioService.PlaySound("MUS_VR_LoadingScrene");
        }

        
        public override void PerformUpdate() {
            base.PerformUpdate();
            if (_alreadySelected) {
                return;
            }
            
            if (_input.leftIsPressedDown) {
                DisableCurrentBackground();
                // Left returns immediately, so in a frame where both are pressed only left is
                // handled; right does not return, so cancel and submit are still checked in the
                // same frame.
                CalculateNewIndex(-1);
                EnableCurrentBackground();
                PlayNavigationSound();
                return;
            }

            if (_input.rightIsPressedDown) {
                DisableCurrentBackground();
                CalculateNewIndex(1);
                EnableCurrentBackground();
                PlayNavigationSound();
            }

            if (_input.cancelIsPressedDown) {
                // Exit hides the canvas and asks the director to leave; the rest of this update
                // still runs.
                Exit();
            }

            if (!_input.submitIsPressedDown) {
                return;
            }

            if (CurrentSelectionIsSelectable()) {
                _alreadySelected = true;
                PlaySelectSceneSound();
                StartGame();
            } else {
                PlayNotSelectableSceneSelectedSound();
                NotSelectableMiniatureSelected();
            }
        }

        public override void PerformExit() {
            base.PerformExit();
            canvas.gameObject.SetActive(false);
        }

        /// <summary>
        /// Wraps by one step: with four miniatures, index 0 minus 1 becomes 3, and index 3 plus 1
        /// becomes 0.
        /// </summary>
        private void CalculateNewIndex(int delta) {
            var miniatures = Miniatures;

            index += delta;
            if (index < 0) {
                index = miniatures.childCount - 1;
            } else if (index > miniatures.childCount - 1) {
                index = 0;
            }
        }

        private void DeselectAllMiniatures() {
            // The loop is bounded by the Backgrounds count but deselects Miniatures children, so
            // the two counts must match.
            for (var i = Backgrounds.childCount - 1; i >= 0; i--) {
                DeselectMiniature(i);
            }
        }

        private void DisableAllBackground() {
            var backgrounds = Backgrounds;
            for (int i = 0, count = backgrounds.childCount; i < count; i++) {
                backgrounds.GetChild(i).gameObject.SetActive(false);
            }
        }

        private void ShowSceneStatus() {
            for (var i = Miniatures.childCount - 1; i >= 0; i--) {
                // Save state is keyed by the background's GameObject name.
                var currentSceneState = SaveOperation.LoadState(Backgrounds.GetChild(i).name);
                var miniature = Miniatures.GetChild(i).GetComponent<Miniature>();
                // The unknown-scene sprite is handed over first, so MarkAsUnknown below can show
                // it.
                miniature.Configure(notKnownSceneSprite);
                miniature.MarkAsCompleted(currentSceneState.completed);
                CheckIfIsUnknownScene(miniature);
            }
        }

        private static void CheckIfIsUnknownScene(Miniature miniature) {
            // A scenario is unknown while its story line's step is below the required value: step
            // 2 with a required value of 3 marks it unknown, and step 3 does not.
            if (StoryStepManager.GetStoryStep(miniature.storyLineToUnblock.storyLine).step <
                miniature.storyLineToUnblock.stepValue) {
                miniature.MarkAsUnknown();
            }
        }


        private void DisableCurrentBackground() {
            DeselectMiniature(index);
        }

        private void EnableCurrentBackground() {
            SelectMiniature(index);
        }

        private void PlayNavigationSound() {
            AudioService.PlaySound("SFX_VR_navigate");
        }
        
        private void PlaySelectSceneSound() {
            AudioService.PlaySound("SFX_VR_select_scene");
        }
        
        private void PlayNotSelectableSceneSelectedSound() {
            AudioService.PlaySound("SFX_VR_back_to_scene_selection");
        }

        private void SelectMiniature(int position) {
            Miniatures.GetChild(position).GetComponent<Miniature>().Select();
        }

        private void DeselectMiniature(int position) {
            Miniatures.GetChild(position).GetComponent<Miniature>().DeSelect();
        }

        private bool CurrentSelectionIsSelectable() {
            return GetSelectedMiniature().IsSelectable;
        }

        private void NotSelectableMiniatureSelected() {
            GetSelectedMiniature().NotSelectableAnimation();
        }

        private void Exit() {
            canvas.gameObject.SetActive(false);
            AudioService.PlaySound("UINavigateEndMenu");
            _director.Exit();
        }

        private void StartGame() {
            // The scene is committed only in the animation callback, after the animation ends.
            GetSelectedMiniature().PerformSelectedAnimation(() => {
                SaveOperation.LoadState(CurrentScene.name);
                // Setting SelectedScene on the director also chooses that scenario's enemy set.
                _director.SelectedScene = CurrentScene;
                SelectMiniature(index);
                var scenarioTr = Backgrounds.GetChild(index);
                
                // The chosen background Transform travels in the bundle to the next state.
                var dataBundle = DataBundle.Create().PutObject(scenarioTr);
                StateMachine().SetCurrentState("ShowingBackground", dataBundle);
            });
        }

        private void PutPlayerOnInitialPosition() {
            // Needs a child named PlayerInitialPos under this state's transform.
            SelectorsManager.Player.transform.position = transform.Find("PlayerInitialPos").position;
        }

        private static void RestorePlayerHealth() {
            SelectorsManager.Player.Character.RestoreAllHealthPoints();
            // Health is restored before the combat state machine is resurrected.
            SelectorsManager.Player.CombatFSM.Resurrect();
        }

        private void UnSelectPreviousScene() {
            _director.SelectedScene = null;
        }

        private Miniature GetSelectedMiniature() {
            return Miniatures.GetChild(index).GetComponent<Miniature>();
        }
    }
}
