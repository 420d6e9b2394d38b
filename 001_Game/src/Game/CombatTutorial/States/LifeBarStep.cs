/*
 * Scripted tutorial step that introduces the player's life bar with timed, localized captions and
 * a pointer moved across the bar, then completes on its own. Initialize finds and hides the
 * pointer under PointerCanvas. PerformEnter shows the first caption and runs a DOTween sequence
 * that reveals the life bar and steps through the remaining captions, and PerformExit hides the
 * pointer.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;
using ElreZo.StateMachine;

namespace Game.CombatTutorial.States
{
  public class LifeBarStep : TutorialStep
  {

    private TMP_Text _text;
    public RectTransform _pointerTr;

    public override void Initialize(IState parent, Transform objectTr)
    {
      base.Initialize(parent, objectTr);
      var pointerCanvas = transform.Find("PointerCanvas");
      _pointerTr = pointerCanvas.Find("Pointer").GetComponent<RectTransform>();
      _pointerTr.gameObject.SetActive(false);
    }

    public override void PerformEnter(DataBundle bundle)
    {
      base.PerformEnter(bundle);

      _text = textContainer.GetComponentInChildren<TMP_Text>();
      _text.text = LocalizationManager.GetLocalizedValue("step_life_bar_0");

      // Counting from entering, the life bar appears animated at 0.5 s and the pointer shows at
      // 2.5 s. The pointer moves at 5.5 s and 9.5 s and hides at 12.5 s, and the step completes at
      // 14.5 s.
      DOTween.Sequence()
        .AppendInterval(0.5f)
        .AppendCallback(() => { _director.ToggleLifeBar(true, true); })
        .AppendInterval(2f)
        .AppendCallback(() =>
        {
            _text.text = LocalizationManager.GetLocalizedValue("step_life_bar_1");
            _pointerTr.gameObject.SetActive(true);
            _pointerTr.localPosition = new Vector3(-60f, 98f);
        })
        .AppendInterval(3f)
        .AppendCallback(() =>
        {
            _text.text = LocalizationManager.GetLocalizedValue("step_life_bar_2");
            _pointerTr.localPosition = new Vector3(-5f, 85f);
        })
        .AppendInterval(4f)
        .AppendCallback(() =>
        {
            _text.text = LocalizationManager.GetLocalizedValue("step_life_bar_3");
            _pointerTr.localPosition = new Vector3(-53, 74);
        })
        .AppendInterval(3f)
        .AppendCallback(() =>
        {
            _text.text = LocalizationManager.GetLocalizedValue("step_go_to_punches");
            _pointerTr.gameObject.SetActive(false);
        })
        .AppendInterval(2f)
        .OnComplete(AllActionsCompleted);

    }

    public override void PerformExit()
    {
      base.PerformExit();
      _pointerTr.gameObject.SetActive(false);
    }
  }
}
