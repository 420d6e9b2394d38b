/*
 * Menu entry that resumes play: submitting it, or calling Execute directly, forwards to
 * ReturnToGame on the configured OptionsMenuActions.
 */
using Game.Menus.OptionsMenu.Scripts;
using UnityEngine.EventSystems;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.CustomActions
{
	public class ResumeGame : MenuElement
	{
		public OptionsMenuActions optionsMenuActions;

		protected override void PerformAwake()
		{
		}

		protected override void PerformSelection()
		{
		}

		protected override void PerformDeselection()
		{
		}

		protected override void PerformSubmission()
		{
			Execute();
		}

		public override void Reset()
		{
		}

		public override void LoadValue()
		{
		}

		public override void SaveValue()
		{
		}

		/// <summary>
		/// Public, so code other than menu submission can trigger the same resume.
		/// </summary>
		public void Execute()
		{
			optionsMenuActions.ReturnToGame();
		}
	}
}
