/*
 * Quests screen of the options menu, hosting QuestList and QuestDetail under its own nested
 * Navigator. OnConfigured wires the list's callbacks and configures every child MenuSection with
 * that navigator. OnEnter starts on the list, and the update calls are forwarded to the navigator.
 * Focusing a quest refreshes the detail panel, submitting one moves to the detail, and cancel from
 * the detail returns to the list.
 */
using Game.Quests;
using Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections.Objectives;
using Game.Scripts.GameDirector.Playing.OptionsMenus.Sections;
using Services.Audio;
using Services.Input;
using TMPro;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections
{
	public class ObjectivesSection : MenuSection
	{
		public QuestList questList;
		public QuestDetail questDetail;

		public GameObject noQuestActiveLabel;
		public TMP_Text submitLabel;

		public GameObject uiButtons;

		public QuestsContentIndex questsList;

		private Navigator _questsScreenNavigator;

		protected override void OnConfigured()
		{
			// The nested navigator is built on the outer navigator's event system and drives only
			// the sections inside this screen.
			_questsScreenNavigator = new Navigator(_navigator.eventSystem, null, null, () => { });

			questList.Configure(questsList);
			QuestDetail.Configure(questsList);

			questList.onQuestSelected = OnQuestSelected;
			questList.onQuestSubmitted = OnQuestSubmitted;
			questList.onNoVisibleQuests = OnNoVisibleQuests;
			noQuestActiveLabel.SetActive(false);
			uiButtons.SetActive(false);


			// Inactive children are included, so sections hidden at start are configured too.
			var sections = _optionsContainerTr.GetComponentsInChildren<MenuSection>(true);
			foreach (MenuSection section in sections)
			{
				section.Configure(_questsScreenNavigator);
			}
		}

		protected override void OnEnter(DataBundle dataBundle)
		{
			uiButtons.SetActive(true);
			_questsScreenNavigator.NavigateTo(questList);
		}

		protected override void OnUpdate()
		{
			_questsScreenNavigator.PerformUpdate();
		}

		protected override void OnLateUpdate()
		{
			_questsScreenNavigator.PerformLateUpdate();
		}

		protected override void OnFixedUpdate()
		{
		}

		protected override void OnExit()
		{
			uiButtons.SetActive(false);
			noQuestActiveLabel.SetActive(false);
			AudioService.PlaySound("UI_Close");
		}

		public override void Dispose()
		{
			questList.Dispose();
			questDetail.Dispose();
		}

		protected override bool HandleInput()
		{
			// On the list the base handling applies. On the detail a cancel press goes back to the
			// list and reports the input as handled.
			if (_questsScreenNavigator.currentNavigationSection == questList)
			{
				return base.HandleInput();
			}

			if (!InputService.HandlerForUI.cancelIsPressedDown)
			{
				return false;
			}

			_questsScreenNavigator.GoBack();
			return true;
		}

		private void OnQuestSelected(QuestElement quesItem)
		{
			submitLabel.text = LocalizationManager.GetLocalizedValue("options_select_quest");
			submitLabel.transform.parent.gameObject.SetActive(true);

			noQuestActiveLabel.SetActive(false);
			// Shows the container again in case OnNoVisibleQuests hid it.
			_optionsContainerTr.gameObject.SetActive(true);

			questDetail.OnQuestFocused(quesItem.referencingQuest);
		}

		private void OnNoVisibleQuests()
		{
			noQuestActiveLabel.SetActive(true);
			_optionsContainerTr.gameObject.SetActive(false);
		}

		private void OnQuestSubmitted(QuestElement menuItem)
		{
			// Hides the submit hint while the detail is open.
			submitLabel.transform.parent.gameObject.SetActive(false);
			_questsScreenNavigator.NavigateTo(questDetail);
		}
	}
}
