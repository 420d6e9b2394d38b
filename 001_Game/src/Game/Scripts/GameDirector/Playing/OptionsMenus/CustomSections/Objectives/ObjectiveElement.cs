using Game.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections.Objectives
{
	/// <summary>
	/// One row of the objectives list. It forwards UI select and deselect events to the callbacks
	/// given to Configure.
	/// </summary>
	public class ObjectiveElement : MonoBehaviour, ISelectHandler, IDeselectHandler
	{
		public delegate void OnSelected(ObjectiveElement questElement);

		public delegate void OnDeselected(ObjectiveElement questElement);

		public Objective referencingObjective;

		private OnSelected _onSelected;
		private OnDeselected _onDeselected;

		private Transform _tr;
		private TMP_Text _label;

		private Transform _transform
		{
			get
			{
				if (_tr == null)
				{
					_tr = transform;
				}

				return _tr;
			}
		}

		private TMP_Text _objectiveNameLabel
		{
			get
			{
				if (_label == null)
				{
					_label = GetComponentInChildren<TMP_Text>(true);
				}

				return _label;
			}
		}

		public Vector3 anchorPosition => transform.position;

		public void Configure(OnSelected onSelected, OnDeselected onDeselected)
		{
			_onSelected = onSelected;
			_onDeselected = onDeselected;
		}

		/// <summary>
		/// Configure must run first, or the null callback throws here.
		/// </summary>
		public void OnSelect(BaseEventData eventData)
		{
			_onSelected(this);
		}

		public void OnDeselect(BaseEventData eventData)
		{
			_onDeselected(this);
		}

		/// <summary>
		/// Also toggles the sibling "Badge" under the same parent, so every row needs that sibling.
		/// </summary>
		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
			_transform.parent.Find("Badge").gameObject.SetActive(active);
		}

		public void SetObjective(Objective questObjective)
		{
			_objectiveNameLabel.text = LocalizationManager.GetLocalizedValue(questObjective.nameTextKey);
			referencingObjective = questObjective;
		}
	}
}
