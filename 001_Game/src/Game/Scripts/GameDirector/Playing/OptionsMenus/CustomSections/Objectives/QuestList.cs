/*
 * Left-hand panel of the quests screen, listing the quests active at the current story progress.
 * OnConfigured caches the pooled QuestElement rows, border and arrows and sizes an
 * ItemListHandler. OnEnter rebuilds the list from the QuestsContentIndex and focuses a row.
 * Selection and submission are relayed through onQuestSelected and onQuestSubmitted, and
 * onNoVisibleQuests fires when no quest qualifies. Configure must supply the content index before
 * the section is entered.
 */
using System;
using System.Collections.Generic;
using Game.Quests;
using Game.Scripts.GameDirector.Playing.OptionsMenus.Sections;
using Game.Scripts.Helpers;
using Services.Audio;
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections.Objectives
{
	public class QuestList : MenuSection
	{
		public Action<QuestElement> onQuestSelected;
		public Action<QuestElement> onQuestSubmitted;
		public Action onNoVisibleQuests;
		
		private QuestElement[] _questElements;
		private QuestElement _currentFocusedElement;

		private RectTransform _questsContainer;
		private RectTransform _questSelectedBorder;
		private GameObject _upArrow;
		private GameObject _downArrow;
		private Image _questSelectedBorderImage;

		/// <summary>
		/// Border tint used after a quest is submitted; selecting a quest resets it to white.
		/// </summary>
		private readonly Color _focusedQuestBorderColor = new Color(0.8588236f, 0.4470589f, 0.3803922f);
		private QuestsContentIndex _questsContentIndex;
		private ItemListHandler _itemListHandler;

		protected override void OnConfigured()
		{
			var questsTr = transform;
			_questsContainer = _optionsContainerTr.Find("Quests").GetComponent<RectTransform>();
			_questElements = _questsContainer.GetComponentsInChildren<QuestElement>(true);
			_questSelectedBorder = questsTr.Find("SelectedBorder").GetComponent<RectTransform>();
			_questSelectedBorderImage = _questSelectedBorder.GetComponent<Image>();
			var arrows = questsTr.Find("Arrows");
			_upArrow = arrows.Find("Up").gameObject;
			_downArrow = arrows.Find("Down").gameObject;

			float elementsGroupHeight = _optionsContainerTr.GetComponent<RectTransform>().sizeDelta.y;
			float questHeight = _questElements[0].GetComponent<RectTransform>().sizeDelta.y + 2;
			// Counts the rows that fit the container plus one partly visible row. For example, a
			// 400 high container with 98 high rows gives a 100 stride and floor(4) + 1 = 5.
			int visibleQuests = (int)Mathf.Floor(elementsGroupHeight / questHeight) + 1;
			_itemListHandler = new ItemListHandler(_questsContainer, questHeight, visibleQuests, 0,
				_questsContainer.localPosition, _upArrow, _downArrow);

			foreach (QuestElement questElementGameObject in _questElements)
			{
				questElementGameObject.Configure(OnQuestSelected, OnQuestDeselected, OnQuestSubmitted);
			}
		}

		public void Configure(QuestsContentIndex dependency)
		{
			_questsContentIndex = dependency;
		}

		protected override void OnEnter(DataBundle dataBundle)
		{
			if (_optionsContainerTr.childCount == 0)
			{
				return;
			}

			GenerateQuestList();

			// The previous focus survives re-entry until Dispose clears it; otherwise the first
			// child of Quests is used.
			_currentFocusedElement = _currentFocusedElement
				? _currentFocusedElement
				: _optionsContainerTr.Find("Quests").GetChild(0).GetComponent<QuestElement>();
			_navigator.FocusElement(_currentFocusedElement.gameObject);
			_itemListHandler.Reset();
		}

		protected override void OnUpdate()
		{
		}

		protected override void OnLateUpdate()
		{
			// Each frame the focused row's index goes to the scroll handler and the border moves
			// onto that row.
			if (_currentFocusedElement)
			{
				FocusQuest(_currentFocusedElement);
			}
		}

		protected override void OnFixedUpdate()
		{
		}

		protected override void OnExit()
		{
		}

		public override void Dispose()
		{
			_currentFocusedElement = null;
		}

		protected override void SetContentVisibleStatus(bool visibleStatus)
		{
		}

		private void OnQuestSelected(QuestElement questItem)
		{
			_questSelectedBorderImage.color = Color.white;
			_currentFocusedElement = questItem;
			// onQuestSelected is invoked without a null check, so the owner must assign it before
			// rows can be selected.
			onQuestSelected(_currentFocusedElement);
			AudioService.PlaySound("UI_Select");
		}

		private static void OnQuestDeselected(QuestElement questItem)
		{
		}

		private void OnQuestSubmitted(QuestElement questItem)
		{
			onQuestSubmitted(questItem);
			// The tint is set after the owner has handled the submission.
			_questSelectedBorderImage.color = _focusedQuestBorderColor;
			AudioService.PlaySound("UI_Open");
		}

		private void GenerateQuestList()
		{
			List<Steps> progress = GeneralSettings.currentGameStatus?.story_steps?.steps;
			if (progress == null)
			{
				ShowEmptyQuestsLabel();
				return;
			}

			int visibleElementsAmount = 0;
			QuestElement firstVisibleElement = null;
			// Quests are listed in story-line order, then in each story line's own quest order.
			foreach (StoryLine storyLine in _questsContentIndex.storyLines)
			{
				// A story line with no progress entry counts as step 0; names are compared
				// case-insensitively.
				int targetStoryLineStep =
					progress.Find(steps => string.Equals(steps.name, storyLine.name,
						StringComparison.CurrentCultureIgnoreCase))?.step ?? 0;

				foreach (Quest quest in storyLine.quests)
				{
					// A quest is shown when stepMin <= step < stepMax. With stepMin 3 and stepMax
					// 7, steps 3 to 6 show it and step 7 does not.
					if (targetStoryLineStep < quest.stepMin || targetStoryLineStep >= quest.stepMax)
					{
						continue;
					}

					var questElement = _questElements[visibleElementsAmount];
					questElement.SetQuest(quest);
					questElement.SetActive(true);

					visibleElementsAmount++;

					if (!firstVisibleElement)
					{
						firstVisibleElement = questElement;
					}
				}
			}

			// Unused pool rows are hidden so entries from an earlier build do not linger.
			for (int i = visibleElementsAmount; i < _questElements.Length; i++)
			{
				_questElements[i].gameObject.SetActive(false);
			}

			// With no visible quests the owner is told first and the border is hidden; otherwise
			// the container and border are shown.
			if (visibleElementsAmount == 0)
			{
				onNoVisibleQuests?.Invoke();
				ShowEmptyQuestsLabel();
			}
			else
			{
				_optionsContainerTr.gameObject.SetActive(true);
				_questSelectedBorder.gameObject.SetActive(true);
			}

			// The first listed quest is reported to the owner so its details are filled before any
			// focus change.
			if (firstVisibleElement)
			{
				onQuestSelected(firstVisibleElement);
			}
		}

		private void FocusQuest(QuestElement questItem)
		{
			// The row's sibling index in the container is its list position for scrolling.
			int elementIndex = questItem.transform.GetSiblingIndex();
			_itemListHandler.SelectedElement(elementIndex);
			_questSelectedBorder.position = questItem.anchorPosition;
		}

		private void ShowEmptyQuestsLabel()
		{
			_questSelectedBorder.gameObject.SetActive(false);
		}
	}
}
