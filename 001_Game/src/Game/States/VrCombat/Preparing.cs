/*
 * Announces the next wave and then starts the fight. On entry it shows a localized wave label with
 * the director's current wave number and plays music chosen by the selected scene. After two
 * seconds in the state the label switches to a "go" text, and after three seconds the parent state
 * machine moves to "Fighting" with a true flag. Configure must supply the wave director before the
 * state is entered.
 */
namespace Game.States.VrCombat {
    using Game.Combat.Common;
    using TMPro;
    using ElreZo.StateMachine;
    using UnityEngine;

    public class Preparing : State, IConfigurable<Game.VrCombat.IWaveDirector> {
        public Canvas canvas;
        public Transform desertSceneTr;
        public Transform shimaiSceneTr;
        public Transform airsSceneTr;
        public Transform vikingsSceneTr;

        private TextMeshProUGUI _label;
        private Game.VrCombat.IWaveDirector _director;

        public override void Initialize(IState parent, Transform objectTr) {
            base.Initialize(parent, objectTr);
            _label = canvas.GetComponentInChildren<TextMeshProUGUI>();
            // The canvas stays hidden until PerformEnter, and PerformExit hides it again.
            canvas.gameObject.SetActive(false);
            _label.transform.localScale = Vector3.one;
        }

        public override void PerformEnter(DataBundle bundle) {
            base.PerformEnter(bundle);

            _label.gameObject.SetActive(true);
            // The wave number is appended straight after the localized prefix, so on the second
            // wave the text is that prefix followed by "2".
            _label.text = string.Format("{0}{1}", LocalizationManager.GetLocalizedValue("wave_presentation"), _director.CurrentWave);
            canvas.gameObject.SetActive(true);
            PlaySceneMusic();
        }


        public override void PerformUpdate() {
            base.PerformUpdate();
            // From two to three seconds the "go" text is written again every frame, so it stays on
            // screen for about one second.
            if (TimeSinceStarted < 2) {
                return;
            }

            _label.text = LocalizationManager.GetLocalizedValue("go");
            if (TimeSinceStarted < 3) {
                return;
            }

            // The true flag is read by Fighting as its first-time flag, which makes it spawn the
            // new wave.
            StateMachine().SetCurrentState("Fighting", DataBundle.Create().PutBoolean(true));
        }

        public override void PerformExit() {
            base.PerformExit();
            canvas.gameObject.SetActive(false);
            _label.transform.localScale = Vector3.one;
        }

        public void Configure(Game.VrCombat.IWaveDirector dependency) {
            _director = dependency;
        }

        /// <summary>
        /// Scenes are matched by Transform name against the four assigned scene transforms, and a
        /// scene matching none of them plays no music.
        /// </summary>
        private void PlaySceneMusic() {
            if (_director.SelectedScene.name == desertSceneTr.name) {
                Services.Audio.AudioService.PlaySound("MUS_VR_Desert");
            } else if (_director.SelectedScene.name == shimaiSceneTr.name) {
                Services.Audio.AudioService.PlaySound("MUS_VR_ShimaiSisters");
            } else if (_director.SelectedScene.name == airsSceneTr.name) {
                Services.Audio.AudioService.PlaySound("MUS_VR_Robots");
            } else if (_director.SelectedScene.name == vikingsSceneTr.name) {
                Services.Audio.AudioService.PlaySound("MUS_VR_Vikings");
            }
        }
    }
}
