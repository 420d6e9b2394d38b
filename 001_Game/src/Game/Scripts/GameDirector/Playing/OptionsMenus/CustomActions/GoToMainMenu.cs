/*
 * Menu entry that asks for confirmation before leaving for the main menu. On submit it gives the
 * shared ConfirmSection a localized prompt and a callback, then navigates to it. Confirming calls
 * BackToMainMenu; declining goes back one step.
 */
using Game.Menus.OptionsMenu.Scripts;
using Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections;
using UnityEngine.EventSystems;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.CustomActions
{
	public class GoToMainMenu : MenuElement
	{
		public string labelKey = "options_menu_confirm_return_to_main_menu";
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
			var sectionTitle = LocalizationManager.GetLocalizedValue(labelKey);
			// The callback is set before NavigateTo, so the section already holds it when shown,
			// and it replaces any callback left by an earlier Configure.
			confirmSection.Configure(sectionTitle, confirmed =>
			{
				if (confirmed)
				{
					optionsMenuActions.BackToMainMenu();
				}
				else
				{
					_navigator.GoBack();
				}
			});

			_navigator.NavigateTo(confirmSection, sectionTitle);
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
