/*
 * Menu entry that asks for confirmation before quitting. On submit it configures the shared
 * ConfirmSection with a localized prompt and navigates to it. The answer either calls QuitGame on
 * the actions component or goes back one step.
 */
using Game.Menus.OptionsMenu.Scripts;
using Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections;
using UnityEngine.EventSystems;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.CustomActions
{
	public class QuitGame : MenuElement
	{
		public string labelKey = "options_menu_confirm_quit_game";
		public ConfirmSection confirmSection;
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
			var confirmLabel = LocalizationManager.GetLocalizedValue(labelKey);
			// Passing false returns to the previous section rather than staying on the prompt.
			confirmSection.Configure(confirmLabel, confirmed =>
			{
				if (confirmed)
				{
					optionsMenuActions.QuitGame();
				}
				else
				{
					_navigator.GoBack();
				}
			});

			_navigator.NavigateTo(confirmSection, confirmLabel);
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
	}
}
