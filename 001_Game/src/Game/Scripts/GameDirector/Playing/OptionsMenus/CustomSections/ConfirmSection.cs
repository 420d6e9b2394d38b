using System;
using Game.GUIComponents.Confirm;
using Game.Initialization;
using TMPro;
using UnityEngine;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.CustomSections
{
	public class ConfirmSection : PropertySection
	{
		private TMP_Text _label;

		/// <summary>
		/// Write-only. It replaces the callback on the first Confirm found under the options
		/// container.
		/// </summary>
		public Action<bool> onConfirm
		{
			set { _optionsContainerTr.GetComponentInChildren<Confirm>(true).onConfirm = value; }
		}

		private void Awake()
		{
			// Fixed path: Awake throws if the prefab has no Elements/Confirm/Label.
			_label = transform.Find("Elements/Confirm/Label").GetComponent<TMP_Text>();
		}

		/// <summary>
		/// Each call overwrites the label and callback, so only the latest caller receives the
		/// answer.
		/// </summary>
		public void Configure(string labelValue, Action<bool> onConfirmCallback)
		{
			var confirm = _optionsContainerTr.GetComponentInChildren<Confirm>(true);

			_label.text = labelValue;
			confirm.onConfirm = onConfirmCallback;
		}
	}
}
