/*
 * Scripted tutorial step that explains the special attack. It empties the player's special attack
 * level, then runs a timed DOTween sequence of localized captions with a pointer, refills the
 * level partway through and completes itself.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;
using ElreZo.StateMachine;

namespace Game.CombatTutorial.States
{
	public class PresentSpecialAttack : TutorialStep
	{
		private RectTransform _pointerTr;
		private TMP_Text _text;

		public override void Initialize (IState parent, Transform objectTr)
		{
			base.Initialize (parent, objectTr);
			_text = textContainer.GetComponentInChildren<TMP_Text>();

		  var pointerCanvas = transform.Find("PointerCanvas");
			_pointerTr = pointerCanvas.Find("Pointer").GetComponent<RectTransform>();
			_pointerTr.gameObject.SetActive(false);
		}

		public override void PerformEnter (DataBundle bundle)
		{
			base.PerformEnter (bundle);

		  SelectorsManager.Player.CombatFSM.specialAttackLevel.Empty();

			// Counting from entering, the first caption and pointer appear at 1 s and the second
			// caption at 4 s. The full charge comes at 5 s, the third and fourth captions at 7 s
			// and 10 s, and completion at 13 s. The FullCharge method group binds to the
			// specialAttackLevel instance read when the sequence is built.
			DOTween.Sequence()
				.AppendInterval(1f)
				.AppendCallback(() => {
					_text.text = LocalizationManager.GetLocalizedValue("step_special_attack_explanation_1");
					_pointerTr.gameObject.SetActive(true);
					_pointerTr.localPosition = new Vector3(-53, 74);
				})
				.AppendInterval(3f)
				.AppendCallback(() => {
					_text.text = LocalizationManager.GetLocalizedValue("step_special_attack_explanation_2");
				})
				.AppendInterval(1f)
				.AppendCallback(SelectorsManager.Player.CombatFSM.specialAttackLevel.FullCharge)
				.AppendInterval(2f)
				.AppendCallback(() => {
					_text.text = LocalizationManager.GetLocalizedValue("step_special_attack_explanation_3");
				})
				.AppendInterval(3f)
				.AppendCallback(() => {
					_text.text = LocalizationManager.GetLocalizedValue("step_special_attack_explanation_4");
				})
				.AppendInterval(3f)
				.OnComplete(AllActionsCompleted);
		}

		public override void PerformExit ()
		{
			base.PerformExit ();
			_pointerTr.gameObject.SetActive(false);
		}
	}
}
