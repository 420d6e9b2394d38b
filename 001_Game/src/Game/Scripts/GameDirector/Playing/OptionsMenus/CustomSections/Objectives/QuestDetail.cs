using System;
using System.Collections.Generic;
using Game.Quests;
using Game.Scripts.GameDirector.Playing.OptionsMenus.Sections;
using Game.Scripts.Helpers;
using Services.Audio;
using TMPro;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections.Objectives
{
	/// <summary>
	/// Objectives of the focused quest, shown newest first in a fixed pool of ObjectiveElement
	/// rows.
	/// </summary>
	public class QuestDetail : MenuSection
	{
		private RectTransform _objectiveSelectedBorder;
		private ObjectiveElement[] _objectivesElements;
		private ObjectiveElement _currentFocusedElement;

		private TMP_Text _questNameLabel;
		private TMP_Text _questDescriptionLabel;
		private TMP_Text _objectiveDescLabel;

		private ItemListHandler _itemListHandler;

		protected override void OnConfigured()
		{
			var questInfoContainerTr = _optionsContainerTr.Find("QuestInfo");
			_questNameLabel = questInfoContainerTr.Find("Title").GetComponentInChildren<TMP_Text>(true);
			_questDescriptionLabel = questInfoContainerTr.Find("Description").GetComponentInChildren<TMP_Text>(true);

			var objectivesContainerTr = _optionsContainerTr.Find("Objectives");
			var objectiveListTr = objectivesContainerTr.Find("ObjectiveList");
			var objecitiveListContainerTr = objectiveListTr.Find("Mask").Find("Elements");
			_objectivesElements = objecitiveListContainerTr.GetComponentsInChildren<ObjectiveElement>(true);
			_objectiveSelectedBorder =
				objectiveListTr.Find("SelectedObjectiveBorder").GetComponent<RectTransform>();

			var objectiveInformationTr = objectivesContainerTr.Find("ObjectiveInformation");
			_objectiveDescLabel = objectiveInformationTr.Find("Description").GetComponentInChildren<TMP_Text>(true);

			for (int i = _objectivesElements.Length - 1; i >= 0; i--)
			{
				_objectivesElements[i].Configure(OnObjectiveSelected, OnObjectiveDeselected);
			}

			_objectiveSelectedBorder.gameObject.SetActive(false);
			_objectiveDescLabel.text = string.Empty;

			_questNameLabel.text = string.Empty;
			_questDescriptionLabel.text = string.Empty;
			foreach (var objective in _objectivesElements)
			{
				objective.SetActive(false);
			}

			// Row pitch is row height plus layout spacing, e.g. a 40-unit row with 10 spacing
			// gives 50. Needs at least one pooled row, or index 0 throws.
			var spacing = objecitiveListContainerTr.GetComponent<VerticalLayoutGroup>().spacing;
			var objectivesAmount =
				_objectivesElements[0].GetComponent<RectTransform>().sizeDelta.y +
				spacing;
			var arrows = objectiveListTr.Find("Arrows");
			var upArrow = arrows.Find("Up").gameObject;
			var downArrow = arrows.Find("Down").gameObject;

			// The last argument reports whether an element's Box child is active.
			_itemListHandler = new ItemListHandler(objecitiveListContainerTr, objectivesAmount,
				4, 0, objecitiveListContainerTr.localPosition, upArrow, downArrow,
				elementTr => elementTr.Find("Box").gameObject.activeSelf);
		}

		public static void Configure(QuestsContentIndex dependency)
		{
		}

		/// <summary>
		/// Nothing to focus when the container has no children.
		/// </summary>
		protected override void OnEnter(DataBundle dataBundle)
		{
			if (_optionsContainerTr.childCount == 0)
			{
				return;
			}

			_currentFocusedElement = _objectivesElements[0];
			_navigator.FocusElement(_currentFocusedElement.gameObject);
			_objectiveSelectedBorder.gameObject.SetActive(true);
		}

		public void HideElements()
		{
			_optionsContainerTr.gameObject.SetActive(false);
		}

		public void OnQuestFocused(Quest quest)
		{
			_optionsContainerTr.gameObject.SetActive(true);
			// Null when there is no game status or no story steps. In that case no objective row
			// is filled.
			List<Steps> progress = GeneralSettings.currentGameStatus?.story_steps?.steps;

			int visibleElementsAmount = 0;
			_itemListHandler.Reset();
			if (progress != null)
			{
				Steps currentStoryStep = FindProgressForStoryLine(quest.storyLine.name, progress);
				// A story line with no recorded progress counts as step 0.
				int currentQuestStep = currentStoryStep?.step ?? 0;

				// Shows objectives up to one past the last completed one. If indices 0 and 1 are
				// completed, 2 is current and 0–2 are shown. With none completed, -1 + 1 = 0 shows
				// only the first.
				int targetObjectiveIndex = Array.FindLastIndex(quest.objectives,
					objective => objective.IsCompletedWithStepValue(currentQuestStep)) + 1;
				var objectives = quest.objectives;
				// Walks backwards, so the current objective fills the first row and the oldest
				// comes last.
				for (int i = objectives.Length - 1; i >= 0; i--)
				{
					Objective objective = objectives[i];

					if (i > targetObjectiveIndex)
					{
						continue;
					}

					// The pool must hold at least as many rows as the quest has visible
					// objectives.
					var objectiveElement = _objectivesElements[visibleElementsAmount];
					objectiveElement.SetObjective(objective);
					objectiveElement.SetActive(true);
					_questNameLabel.text = LocalizationManager.GetLocalizedValue(quest.questNameTextKey);
					_questDescriptionLabel.text = LocalizationManager.GetLocalizedValue(quest.questDescriptionTextKey);

					visibleElementsAmount++;
				}
			}

			HideNotVisibleObjectives(visibleElementsAmount);

			// Row 0 takes the selection, which is the current objective when any were shown.
			var firstVisibleObjective = _objectivesElements[0];
			OnObjectiveSelected(firstVisibleObjective);
		}

		private static Steps FindProgressForStoryLine(string storyLineName, List<Steps> progress)
		{
			// Story line names match ignoring case, under the current culture.
			return progress.Find(storyLineProgress =>
				string.Equals(storyLineProgress.name, storyLineName, StringComparison.CurrentCultureIgnoreCase));
		}

		private void HideNotVisibleObjectives(int startingIndex)
		{
			for (int i = startingIndex; i < _objectivesElements.Length; i++)
			{
				var objectiveElement = _objectivesElements[i];
				objectiveElement.SetActive(false);
			}
		}

		protected override void OnUpdate()
		{
		}

		/// <summary>
		/// Re-placed every late update, so the border tracks the focused row as the list scrolls.
		/// </summary>
		protected override void OnLateUpdate()
		{
			MoveBorderToFocusedObjective(_currentFocusedElement);
		}

		protected override void OnFixedUpdate()
		{
		}

		protected override void OnExit()
		{
			_objectiveSelectedBorder.gameObject.SetActive(false);
		}

		public override void Dispose()
		{
		}

		protected override void SetContentVisibleStatus(bool visibleStatus)
		{
		}

		private void OnObjectiveSelected(ObjectiveElement questItem)
		{
			_currentFocusedElement = questItem;
			_objectiveDescLabel.text =
				LocalizationManager.GetLocalizedValue(_currentFocusedElement.referencingObjective.descriptionTextKey);

			AudioService.PlaySound("UI_Select");

			// Uses the parent's sibling index, since each row sits under its own wrapper together
			// with the Badge.
			_itemListHandler.SelectedElement(questItem.transform.parent.GetSiblingIndex());
		}

		private static void OnObjectiveDeselected(ObjectiveElement questItem)
		{
		}

		private void MoveBorderToFocusedObjective(ObjectiveElement questItem)
		{
			_objectiveSelectedBorder.position = questItem.anchorPosition;
		}
	}
}
