/*
 * Ends the darkness fight. StartWave turns off combat input, waits 1 s and flickers the overlay
 * and the mask filter together. It waits 1 s again, then grows the mask twentyfold while fading
 * out the filter. When the sequence completes, it spawns the "light_returns" dialog, deactivates
 * the Darkness object and turns input back on. The wave counts as completed only once that
 * kept-alive sequence has finished, and OnFinished kills it.
 */
using Assets.Game.Combat.Common.Scripts.CombatCorridorFlow;
using DG.Tweening;
using Services.Input;
using UnityEngine;


namespace Game.Scenario.UberCity.IronPinUps.Scripts
{
    public class DarknessFightFinished : CombatWave
    {
        SpriteRenderer _blackSpriteRenderer;
        RectTransform _maskRectTr;
        RectTransform _maskFilterTr;
        Sequence _disableDarknessSequence;

        /// <summary>
        /// Does the same lookup and hiding as DarknessFight, on the same shared Darkness objects.
        /// </summary>
        void Awake()
        {
            var darkness = transform.parent.parent.Find("Elements/Darkness");

            _blackSpriteRenderer = darkness.Find("Black").GetComponent<SpriteRenderer>();
            _maskRectTr = darkness.Find("Mask").GetComponent<RectTransform>();
            _maskFilterTr = _maskRectTr.Find("Filter").GetComponent<RectTransform>();

            _maskRectTr.gameObject.SetActive(false);
            _maskFilterTr.gameObject.SetActive(false);
            _blackSpriteRenderer.color = new Color(1, 1, 1, 0);
        }

        public override void StartWave()
        {
            InputService.HandlerForCombat.Disable();
            
            _disableDarknessSequence = DOTween.Sequence()
                .AppendInterval(1)
                .Append(DisableDarknessSequence())
                .AppendInterval(1)
                .Append(ScaleMaskSequence())
                .OnComplete(() =>
                {
                    SpawnDialog();
                    transform.parent.parent.Find("Elements/Darkness").gameObject.SetActive(false);
                    InputService.HandlerForCombat.Enable();
                }) 
                .SetAutoKill(false);
        }

        static void SpawnDialog()
        {
            Game.Combat.Selectors.Pools.InGameDialogBox.InGameDialog.SpawnDialogFor(SelectorsManager.Player.transform,
                LocalizationManager.GetLocalizedValue("light_returns"),2,
                Game.Combat.DialogBox.Scripts.InGameDialogBox.SortingMode.GUI,
                Game.Combat.DialogBox.Scripts.InGameDialogBox.VignetteMode.NORMAL,
                Game.Combat.DialogBox.Scripts.InGameDialogBox.ContainerSizeBehaviour.FULL_SIZE_SINCE_THE_BEGINNING,
                1, 5.2f, true);
        }

        public override bool IsCompleted()
        {
            // Returns false before StartWave, while the reference is still null, and while the
            // sequence is still playing.
            return _disableDarknessSequence != null && _disableDarknessSequence.IsComplete();
        }

        public override void OnFinished()
        {
            base.OnFinished();
            _disableDarknessSequence.Kill();
            _disableDarknessSequence = null;
        }
        
        /// <summary>
        /// Each loop is 0.2 s clear with the filter off, then 0.2 s black with the filter on. Four
        /// loops take 1.6 s and end black with the filter visible, ready for the scale step.
        /// </summary>
        Sequence DisableDarknessSequence()
        {
            return DOTween.Sequence()
                .AppendInterval(0.2f)
                .AppendCallback(() =>
                {
                    _blackSpriteRenderer.color = new Color(1, 1, 1, 0);
                    _maskFilterTr.gameObject.SetActive(false);
                })
                .AppendInterval(0.2f)
                .AppendCallback(() =>
                {
                    _blackSpriteRenderer.color = Color.white;
                    _maskFilterTr.gameObject.SetActive(true);
                })
                .SetLoops(4);
        }
        
        /// <summary>
        /// Join runs the fade alongside the scale, so over one second the mask grows to 20 times
        /// its size while the filter's alpha falls to 0.
        /// </summary>
        Sequence ScaleMaskSequence()
        {
            return DOTween.Sequence()
                .Append(_maskRectTr.DOScale(20, 1))
                .Join(_maskFilterTr.GetComponent<SpriteRenderer>().DOFade(0, 1));
        }
    }
}
