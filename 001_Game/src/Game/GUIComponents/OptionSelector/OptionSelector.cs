/*
 * Left/right carousel over a string array. Horizontal moves step the index with wrap-around, nudge
 * the matching arrow and raise onSelectedIndexUpdated, while other directions use normal
 * Selectable navigation. UpdateVisuals writes the chosen string to the child label and raises
 * onUpdatedLabelValue so listeners can restyle it. Moves are ignored while an arrow animation
 * runs.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.GUIComponents.OptionSelector
{
    public class OptionSelector : Selectable, IPointerClickHandler, ICanvasElement
    {
        public string[] values;
        public ChangedValueEvent onChangedValue = new ChangedValueEvent();
        public UpdatedLabelValue onUpdatedLabelValue = new UpdatedLabelValue();
        public UnityEvent<int> onSelectedIndexUpdated;
        
        
        private TextMeshProUGUI _label;
        private RectTransform _leftArrow;
        private RectTransform _rightArrow;
        private int _selectedIndex;
        private bool _animating;

        /// <summary>
        /// Assigning here refreshes the label but does not raise onSelectedIndexUpdated. The value
        /// is not range-checked, so it must be a valid index into values.
        /// </summary>
        public int index
        {
            get => _selectedIndex;
            set
            {
                _selectedIndex = value;
                UpdateVisuals();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _selectedIndex = 0;
            _label = GetComponentInChildren<TextMeshProUGUI>();
            var arrowsTr = transform.Find("Arrows");
            _leftArrow = arrowsTr.Find("Left").GetComponent<RectTransform>();
            _rightArrow = arrowsTr.Find("Right").GetComponent<RectTransform>();
            // Runs with index 0, so values must hold at least one entry before Awake.
            UpdateVisuals();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            PointerEventData.InputButton button = eventData.button;
        }
        
        Transform ICanvasElement.transform => base.transform;
        
        public void Rebuild(CanvasUpdate executing) {
        }

        public void LayoutComplete() {
        }
        public void GraphicUpdateComplete() {
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (_animating) return;

            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    // Wraps: with three values, moving left from 0 selects 2.
                    _selectedIndex = _selectedIndex == 0 ? values.Length - 1 : _selectedIndex - 1;
                    AnimateArrow(_leftArrow, -10.0f);
                    UpdateVisuals();
                    onSelectedIndexUpdated?.Invoke(_selectedIndex);
                    break;
                
                case MoveDirection.Right:
                    // With three values, moving right from 2 selects 0.
                    _selectedIndex = _selectedIndex == values.Length - 1 ? 0 : _selectedIndex + 1;
                    AnimateArrow(_rightArrow, 10.0f);
                    UpdateVisuals();
                    onSelectedIndexUpdated?.Invoke(_selectedIndex);
                    break;

                default:
                    base.OnMove(eventData);
                    break;
            }
        }

        private void UpdateVisuals()
        {
            var value = values[_selectedIndex];
            _label.text = value;
            onUpdatedLabelValue?.Invoke(_label, _selectedIndex, value);
        }

        private void AnimateArrow(RectTransform arrowRectTransform, float delta)
        {
            _animating = true;
            var anchor = arrowRectTransform.anchoredPosition;
            // Moves the arrow by delta over 0.1 s and back again (two yoyo loops, 0.2 s in all),
            // then clears _animating. The true flag makes the tween ignore Time.timeScale, so it
            // still plays while the game is paused.
            arrowRectTransform.DOAnchorPosX(anchor.x + delta, 0.1f)
                              .SetUpdate(UpdateType.Normal, true)
                              .SetEase(Ease.Flash)
                              .SetLoops(2, LoopType.Yoyo)
                              .OnComplete(() =>
                {
                    _animating = false;
                });
        }

        /// <summary>
        /// Concrete subclasses let Unity serialize these generic events and show them in the
        /// Inspector.
        /// </summary>
        [System.Serializable] public class ChangedValueEvent: UnityEvent<string>
        {

        }

        [System.Serializable] public class UpdatedLabelValue: UnityEvent<TMP_Text, int, string>
        {
            
        }
    }
}
