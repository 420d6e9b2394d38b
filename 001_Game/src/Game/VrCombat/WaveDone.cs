/*
 * Shows a localized "wave done" label for three seconds, plays the completion music when the
 * scenario's last wave is done, and saves the scene's progress on entry. After that it calls the
 * director's OnWaveResultScreenCompleted, which picks the next wave or the finished state.
 */
namespace Game.VrCombat {
    using Game.States.VrCombat;
    using Game.Combat.Common;
    using Services.Audio;
    using Services.Input;
    using Services.Input.Handlers;
    using DG.Tweening;
    using TMPro;
    using ElreZo.StateMachine;
    using UnityEngine;

    public class WaveDone : State, Game.Combat.Common.IConfigurable<IWaveDirector> {
        public Canvas canvas;

        private TextMeshProUGUI _label;
        private IWaveDirector _director;
        private IUIHandler _input;

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            _input = InputService.HandlerForUI;
            _label = canvas.GetComponentInChildren<TextMeshProUGUI>();
            canvas.gameObject.SetActive(false);
            _label.transform.localScale = Vector3.one;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);

            _label.gameObject.SetActive(true);
            _label.text = LocalizationManager.GetLocalizedValue("wave_done");
            
            canvas.gameObject.SetActive(true);

            if (_director.IsScenarioCompleted) {
                AudioService.PlaySound("MUS_VR_wave_completed");
            }

            SaveState();
        }

        public override void PerformUpdate() {
            base.PerformUpdate();
            if (TimeSinceStarted < 3) {
                return;
            }

            // This call runs on every update once three seconds have passed, until the director
            // changes state.
            _director.OnWaveResultScreenCompleted();
        }

        public override void PerformExit() {
            base.PerformExit();
            _label.gameObject.SetActive(false);
        }

        public void Configure(IWaveDirector dependency) {
            _director = dependency;
        }

        private void SaveState() {
            var sceneState = SaveOperation.LoadState(_director.SelectedScene.name);

            // Saved progress never goes down: a saved 2 with 1 wave passed now stays 2.
            var newWavesPassed = Mathf.Max(_director.WavesPassed, sceneState.wavesPassed);
            // The completed flag is written back unchanged, so this save never marks a scene
            // completed.
            SaveOperation.Perform(_director.SelectedScene.name, newWavesPassed, sceneState.completed);
        }
    }
}
