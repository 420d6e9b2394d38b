/*
 * Scrolls a vertical list container so the focused element stays inside a fixed-size visible
 * window. The container's local y offset from the starting position, divided by the element
 * height, gives the first visible index, and the window spans numVisibleElements from there.
 * SelectedElement moves the container by one element height when the new index falls outside the
 * window, then updates the optional up and down arrows. Because this is a struct, each copy holds
 * its own focused index.
 */
using System;
using UnityEngine;

namespace Game.Scripts.Helpers
{
    public struct ItemListHandler
    {
        private readonly Transform _elementsContainer;
        private int _focusedIndex;
        private readonly float _elementHeight;
        private readonly GameObject _upArrow;
        private readonly GameObject _downArrow;
        private readonly int _maxElementsVisible;
        private readonly int _startingIndex;
        private readonly Vector3 _startingLocationPosition;
        /// <summary>
        /// Decides which children count toward the active total used for the down arrow. It
        /// defaults to activeSelf.
        /// </summary>
        private Func<Transform, bool> _isElementActiveChecker;

        public ItemListHandler(Transform elementsContainer, float elementHeight, int numVisibleElements, int startingIndex = 0, Vector3 startingLocationPosition = default, GameObject upArrow = null, GameObject downArrow = null, Func<Transform, bool> isElementActive = null)
        {
            _elementsContainer = elementsContainer;
            _elementHeight = elementHeight;
            _startingIndex = startingIndex;
            _startingLocationPosition = startingLocationPosition;
            
            _focusedIndex = startingIndex;

            this._elementHeight = elementHeight;
            _maxElementsVisible = numVisibleElements;
            _upArrow = upArrow;
            _downArrow = downArrow;
            _isElementActiveChecker = isElementActive ?? (element => element.gameObject.activeSelf);
        }

        /// <summary>
        /// Restores focus and container position but leaves the arrows as they are until the next
        /// SelectedElement call.
        /// </summary>
        public void Reset()
        {
            _focusedIndex = _startingIndex;
            _elementsContainer.localPosition = _startingLocationPosition;
        }

        /// <summary>
        /// Scrolls at most one element height per call. With 4 visible and a height of 50, the
        /// window is 0 to 3; selecting 4 raises y by 50 and makes the window 1 to 4.
        /// </summary>
        public void SelectedElement(int index)
        {
            var position = _elementsContainer.localPosition;

            // Moving up out of view lowers y, shifting the window back by one.
            if (index < _focusedIndex)
            {
                if (!IsElementAtIndexVisible(index))
                {
                    position.y -= _elementHeight;
                }
            }
            else
            {
                if (!IsElementAtIndexVisible(index))
                {
                    position.y += _elementHeight;
                }
            }

            this._elementsContainer.localPosition = position;

            // The focus is recorded after the move, so the next call compares against this index.
            _focusedIndex = index;

            var visibleRange = GetVisibleRange();
            if (_upArrow)
            {
                // The up arrow shows whenever the window does not start at index 0.
                _upArrow.SetActive(visibleRange.x > 0);
            }

            if (_downArrow)
            {
                // The down arrow shows while the last visible index is before the last active
                // element. With 6 active elements and a window of 1 to 4, it stays shown.
                _downArrow.SetActive(visibleRange.y < GetActiveCount() - 1);
            }
        }

        private bool IsElementAtIndexVisible(int index)
        {
            var visibleRange = GetVisibleRange();
            return index >= visibleRange.x && index <= visibleRange.y;
        }

        private Vector2 GetVisibleRange()
        {
            // This is float division, so an offset that is not a multiple of the element height
            // gives a fractional window.
            var min = (_elementsContainer.localPosition.y - _startingLocationPosition.y) / _elementHeight;
            var max = min + _maxElementsVisible - 1;
            return new Vector2(min, max);
        }

        private int GetActiveCount()
        {
            var count = 0;
            // Iterating a Transform visits only its direct children.
            foreach (Transform element in _elementsContainer)
            {
                if (_isElementActiveChecker(element))
                {
                    count += 1;
                };
            }

            return count;
        }
    }
}
