/*
 * End-of-run screen for VR combat waves. On entry it stores the best progress for the selected
 * scene, places bar delimiters for the total wave count, unlocks an achievement when all scenarios
 * are completed, and shows the canvas. A tween sequence then waits a second, fills the bar to the
 * reached share of waves, waits again, and fades in the menu options before enabling the menu.
 * Choosing the first option restarts through the wave director; any other option loads the
 * previous scene. Configure must supply the director before entry.
 */
using DG.Tweening;
using Game.Achievements;
using static Game.Achievements.AchievementsLogic;
using Game.Combat.Common;
using Game.GUIComponents.Menus.OptionsMenu;
using Game.Scene;
using Game.VrCombat;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.UI;

namespace Game.States.VrCombat
{
    public class GameFinished : State, IConfigurable<IWaveDirector>
    {
        /// <summary>
        /// Resolved once for all instances; the Fill material's _CutOff value decides how much of
        /// the bar shows.
        /// </summary>
        private static readonly int _alphaCutOffProperty = Shader.PropertyToID("_CutOff");

        public Canvas canvas;

        private TMPro.TextMeshProUGUI _label;
        private IWaveDirector _director;
        private bool _animating;
        private OptionsMenu _menu;
        private float _barCellSize;

        public override void Initialize(IState parent, Transform objectTr)
        {
            base.Initialize(parent, objectTr);
            _label = canvas.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            canvas.gameObject.SetActive(false);
            _label.transform.localScale = Vector3.one;
            _menu = canvas.transform.Find("Menu").GetComponent<OptionsMenu>();
        }

        public override void PerformEnter(DataBundle bundle)
        {
            base.PerformEnter(bundle);

            SaveState();
            SetupWaveDelimiters();
            UnblockAchievement();

            _label.gameObject.SetActive(true);
            canvas.gameObject.SetActive(true);
            _menu.gameObject.SetActive(false);

            AudioService.PlaySound("SFX_VR_gauge_increase");
            _animating = true;

            DOTween.Sequence()
                .AppendInterval(1f)
                .Append(PerformBarAnimation())
                .AppendInterval(1f)
                .Append(PerformMenuAnimation())
                .OnComplete(() =>
                {
                    AudioService.PlaySound("SFX_VR_gauge_stop");
                    _animating = false;
                });


            // Assigned with =, so each entry replaces the previous handler instead of stacking
            // another.
            _menu.onSubmit = (selectedIndex, optionName) =>
            {
                if (_menu.CurrentIndex == 0)
                {
                    AudioService.PlaySound("SFX_VR_back_to_scene_selection");
                    _director.RestartGame();
                    return;
                }

                AudioService.PlaySound("UINavigateEndMenu");
                Management.LoadPrevious(Management.TransitionType.ZigZagVertical);
            };
            void OnOptionSelected(int selectedIndex, string optionName)
            {
                AudioService.PlaySound("SFX_VR_navigate_end_menu");
            }
            _menu.onSelected = OnOptionSelected;
        }


        public override void PerformExit()
        {
            base.PerformExit();
            canvas.gameObject.SetActive(false);
        }

        public void Configure(IWaveDirector dependency)
        {
            _director = dependency;
        }

        private void SetupWaveDelimiters()
        {
            var barTr = canvas.transform.Find("Bar/Delimiters");
            var totalWaves = _director.TotalWaves;
            var count = barTr.childCount;
            // With a bar 400 wide and 5 waves, the step is 80, and delimiters 0 to 3 go to x 80,
            // 160, 240 and 320.
            var discreteStepSize = barTr.GetComponent<RectTransform>().sizeDelta.x / totalWaves;

            for (var i = 0; i < count; i++)
            {
                var delimiterTr = barTr.GetChild(i);

                // n waves need n - 1 dividers, so any extra children are hidden.
                var isValid = i < totalWaves - 1;
                if (isValid)
                {
                    var posX = (i + 1) * discreteStepSize;
                    delimiterTr.transform.localPosition = new Vector3(posX, delimiterTr.transform.localPosition.y);
                    delimiterTr.gameObject.SetActive(true);
                }
                else
                {
                    delimiterTr.gameObject.SetActive(false);
                }
            }
        }

        private void SaveState()
        {
            // Keeps the saved best, as WaveDone does: a later run that fails neither lowers the
            // waves passed nor clears the completed flag.
            var sceneState = SaveOperation.LoadState(_director.SelectedScene.name);
            SaveOperation.Perform(
                    _director.SelectedScene.name,
                    Mathf.Max(_director.WavesPassed, sceneState.wavesPassed),
                    _director.IsScenarioCompleted || sceneState.completed);
        }

        private void UnblockAchievement()
        {
            if (!_director.AllScenariosCompleted)
            {
                return;
            }

            GeneralSettings.playingPlatform.achievementsHandler.UnBlockAchievement(AchievementId.COMPLETE_VR);
        }

        private Tweener PerformBarAnimation()
        {
            var barImage = canvas.transform.Find("Bar/Fill").GetComponent<Image>();

            var barMaterial = barImage.material;
            // Reset to empty before the tween, so a repeated entry animates from zero again.
            barMaterial.SetFloat(_alphaCutOffProperty, 0f);
            // The float casts avoid integer division: wave 3 of 4 fills to 0.75 instead of 0.
            var finalCutOff = (float)_director.CurrentWave / (float)_director.TotalWaves;
            return barMaterial.DOFloat(finalCutOff, _alphaCutOffProperty, 1f);
        }

        private Sequence PerformMenuAnimation()
        {
            var menuOptionsTr = _menu.transform.Find("Options");
            var sequence = DOTween.Sequence();
            sequence.AppendCallback(() => _menu.gameObject.SetActive(true));
            // Each fade is joined rather than appended, so all options fade in together in one
            // 0.2-second step after the menu becomes active.
            for (var i = menuOptionsTr.childCount - 1; i >= 0; i--)
            {
                var optionLabel = menuOptionsTr.GetChild(i).GetComponent<TMPro.TextMeshProUGUI>();

                optionLabel.color = new Color(1, 1, 1, 0f);
                sequence
                    .Join(
                        optionLabel.DOFade(1f, 0.2f));
            }

            // Enable runs only after every fade has finished.
            sequence.AppendCallback(() => _menu.Enable());

            return sequence;
        }
    }
}
