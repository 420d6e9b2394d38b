/*
 * Options-menu section that lists the MenuElements under its Elements container and wires each to
 * its own selection callbacks. It moves the shared selector cursor to whichever element the event
 * system has selected. On enter it refocuses the last selected element, or the first active one,
 * toggles the cursor and loads every element's value. On exit it hides the cursor, resets element
 * visuals and plays a close sound. Dispose, called when the navigator pops the section, forgets
 * the last selection so a new visit starts from the top.
 */
using ElreZo.StateMachine;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus
{
    [RequireComponent(typeof(CanvasGroup))]
    public class PropertySection : Sections.MenuSection
    {
        public bool useVisualSelector = true;

        /// <summary>
        /// Gathered including inactive elements, so activeness is checked again each time
        /// FirstActiveElement is read.
        /// </summary>
        private MenuElement[] _menuElements;
        private MenuElement _lastSelectedElement;

        /// <summary>
        /// Returns the first element active in the hierarchy, or null when none is.
        /// </summary>
        private MenuElement FirstActiveElement
        {
            get
            {
                for (int i = 0, count = _menuElements.Length; i < count; ++i)
                {
                    if (_menuElements[i].gameObject.activeInHierarchy)
                    {
                        return _menuElements[i];
                    }
                }

                return null;
            }
        }

        protected override void OnConfigured()
        {
            _menuElements = _optionsContainerTr.GetComponentsInChildren<MenuElement>(true);
            
            for (int i = _menuElements.Length - 1; i >= 0; i--)
            {
                _menuElements[i].Configure(_navigator, OnElementSelected, OnElementDeselected, OnElementSubmitted);
            }
        }

        public override void Dispose()
        {
            _lastSelectedElement = null;
        }

        protected override void OnEnter(DataBundle bundle)
        {
            // The section is not popped when a subsection is pushed over it, so returning
            // refocuses the same element. After GoBack pops this section, Dispose clears the field
            // and the first active element is used instead.
            MenuElement elementToSelect = _lastSelectedElement ? _lastSelectedElement : FirstActiveElement;
            _navigator.FocusElement(elementToSelect.gameObject);
            // With useVisualSelector false the cursor stays hidden for this section.
            _navigator.selectorTr.gameObject.SetActive(useVisualSelector);
            LoadValues();
        }

        protected override void OnUpdate()
        {
        }

        protected override void OnFixedUpdate()
        {
        }

        protected override void OnLateUpdate()
        {
            RefreshSelectorPosition();
        }

        protected override void OnExit()
        {
            _navigator.selectorTr.gameObject.SetActive(false);
            SaveValues();
            ResetElements();
            Services.Audio.AudioService.PlaySound("UI_Close");
        }

        private void OnElementSelected(MenuElement element)
        {
            // On a first visit the focus set in OnEnter selects silently, because nothing was
            // selected yet. Every later selection change, including refocus on re-entry, plays
            // "UIT_Type".
            if (_lastSelectedElement != null)
            {
                Services.Audio.AudioService.PlaySound("UIT_Type");
            }

            _lastSelectedElement = element;
            RefreshSelectorPosition();
        }

        private void OnElementDeselected(MenuElement element)
        {
        }

        private static void OnElementSubmitted(MenuElement element)
        {
        }

        private void RefreshSelectorPosition()
        {
            if (!_navigator.eventSystem.currentSelectedGameObject)
            {
                return;
            }

            MenuElement currentElement =
                _navigator.eventSystem.currentSelectedGameObject.GetComponent<MenuElement>();

            // The cursor sits 30 units to the left of the selected element's anchor position.
            _navigator.selectorTr.position = currentElement.anchorPosition - new Vector3(30, 0);
        }

        private void LoadValues()
        {
            foreach (MenuElement element in _menuElements)
            {
                element.LoadValue();
            }
        }

        private void SaveValues()
        {
            // Values are already written by each PropertyElement as its control changes, so
            // nothing is saved here.
            Debug.Log($"Skipping save values from {name} on exit as they are changed when property value changes");
        }

        private void ResetElements()
        {
            foreach (MenuElement element in _menuElements)
            {
                element.Reset();
            }
        }
    }
}
