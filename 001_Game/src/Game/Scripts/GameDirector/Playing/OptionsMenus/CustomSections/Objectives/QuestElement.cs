/*
 * Row for one quest in the quest list. Awake caches the Text child's label, and SetQuest writes
 * the localized quest name and remembers the quest. UI select, deselect and submit events are
 * forwarded to the three delegates given to Configure, which QuestList wires to its own handlers.
 */
using Game.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections.Objectives
{
	public class QuestElement : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler
	{
		public delegate void OnSelected(QuestElement questElement);

		public delegate void OnDeselected(QuestElement questElement);

		public delegate void OnSubmitted(QuestElement questElement);

		public Quest referencingQuest;

		public Vector3 anchorPosition => transform.position;

		private OnSelected onSelected;
		private OnDeselected onDeselected;
		private OnSubmitted onSubmitted;

		private TMP_Text _nameLabel;

		private void Awake()
		{
			_nameLabel = transform.Find("Text").GetComponent<TMP_Text>();
		}

		public void Configure(OnSelected onQuestSelected, OnDeselected onQuestDeselected, OnSubmitted onQuestSubmitted)
		{
			onSelected = onQuestSelected;
			onDeselected = onQuestDeselected;
			onSubmitted = onQuestSubmitted;
		}

		public void SetQuest(Quest questInfo)
		{
			_nameLabel.text = LocalizationManager.GetLocalizedValue(questInfo.questNameTextKey);
			referencingQuest = questInfo;
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		/// <summary>
		/// Configure must run before any of these events arrive, as the delegates are called
		/// without a null check.
		/// </summary>
		public void OnSelect(BaseEventData eventData)
		{
			onSelected(this);
		}

		public void OnDeselect(BaseEventData eventData)
		{
			onDeselected(this);
		}

		public void OnSubmit(BaseEventData eventData)
		{
			onSubmitted(this);
		}
	}
}
