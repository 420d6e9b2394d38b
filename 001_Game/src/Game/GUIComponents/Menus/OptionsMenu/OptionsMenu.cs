/*
 * List menu that polls the UI input handler every frame instead of using EventSystem navigation.
 * The children of the Options transform are the entries. The current entry is coloured
 * focusedColor and has the Selector placed on it, and an entry that loses focus gets
 * unfocusedColor. Navigation wraps and raises onSelected, and submit raises onSubmit with the
 * index and the child's name.
 */
using System;
using Rewired;
using Services.Input;
using TMPro;
using UnityEngine;

namespace Game.GUIComponents.Menus.OptionsMenu
{
    public class OptionsMenu : MonoBehaviour
    {
        public Color unfocusedColor = Color.white;
        public Color focusedColor = Color.yellow;
        public Direction direction = Direction.VERTICAL;
        public Action<int, string> onSubmit;
        public Action<int, string> onSelected;
        private RectTransform _selector;
        private int _numOptions;
        public int CurrentIndex { get; private set; } = 0;
        /// <summary>
        /// Reads the child GameObject's name, so renaming an entry in the hierarchy changes what
        /// listeners receive.
        /// </summary>
        public string CurrentOptionName => Options.GetChild(CurrentIndex).name;
		
		private Transform Options => transform.Find("Options");
		
		private void Awake()
		{
			LoadMenu();
			FocusCurrentOption();
		}

		/// <summary>
		/// Reloads the option count first, then moves focus back to the first entry before showing
		/// the menu. onSelected is not raised here.
		/// </summary>
		public void Enable()
		{
			LoadMenu();
			UnFocusCurrentOption();
			CurrentIndex = 0;
			FocusCurrentOption();
			gameObject.SetActive(true);
		}

		public void Disable()
		{
			gameObject.SetActive(false);
		}

		private void Update()
		{
			// Only one action is handled per frame: previous takes precedence over next, and next
			// over submit.
			if (PreviousOptionButtonIsPressed())
			{
				PreviousOption();
			}
			else if (NextOptionButtonIsPressed())
			{
				NextOption();
			}
			else if (InputService.HandlerForUI.submitIsPressedDown)
			{
				onSubmit?.Invoke(CurrentIndex, CurrentOptionName);
			}
		}

		private void NextOption()
		{
			UnFocusCurrentOption();
			// Wraps around: with three options, index 2 goes to 0.
			CurrentIndex = CurrentIndex == _numOptions -1 ? 0 : CurrentIndex + 1;
			FocusCurrentOption();
			onSelected?.Invoke(CurrentIndex, CurrentOptionName);
		}

		private void PreviousOption()
		{
			UnFocusCurrentOption();
			CurrentIndex = CurrentIndex == 0 ? _numOptions -1 : CurrentIndex - 1;
			FocusCurrentOption();
			onSelected?.Invoke(CurrentIndex, CurrentOptionName);
		}

		private void UnFocusCurrentOption()
		{
			var selectedOption = Options.GetChild(CurrentIndex);
			var selectedOptionRect = selectedOption.GetComponent<RectTransform>();
			var selectedOptionLabel = selectedOptionRect.GetComponent<TextMeshProUGUI>();
			selectedOptionLabel.color = unfocusedColor;
		}

		private void FocusCurrentOption()
		{
			var selectedOption = Options.GetChild(CurrentIndex);
			var selectedOptionRect = selectedOption.GetComponent<RectTransform>();
			// The selector sits one unit above the option's local position.
			_selector.localPosition = selectedOptionRect.localPosition + new Vector3(0.0f, 1.0f);
			var selectedOptionLabel = selectedOptionRect.GetComponent<TextMeshProUGUI>();
			selectedOptionLabel.color = focusedColor;
		}

		private bool PreviousOptionButtonIsPressed()
		{
			return direction == (Direction.VERTICAL) ? 
				InputService.HandlerForUI.upIsPressedDown : 
				InputService.HandlerForUI.leftIsPressedDown;
		}
		
		private bool NextOptionButtonIsPressed()
		{
			return direction == (Direction.VERTICAL) ? 
				InputService.HandlerForUI.downIsPressedDown : 
				InputService.HandlerForUI.rightIsPressedDown;
		}

		private void LoadMenu()
		{
			_numOptions = Options.childCount;
			_selector = transform.Find("Selector").GetComponent<RectTransform>();
		}

		public enum Direction
		{
			HORIZONTAL = 0,
			VERTICAL = 1
		}
    }
}
