/*
 * Keeps the options menu's section history on a pushdown automaton. NavigateTo pushes a section
 * and sets the title. GoBack pops and disposes the top section, then either restores the new top's
 * localized title or invokes onFinished once the stack is empty. ClearNavigation pops and disposes
 * everything without invoking onFinished. The owner must forward update and late-update calls so
 * the top section runs.
 */
using Game.Scripts.GameDirector.Playing.OptionsMenus.Sections;
using ElreZo.StateMachine.PushDownAutomata;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using System;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus
{
    public class Navigator
    {
        private readonly PushDownAutomata _pushDownAutomata = new PushDownAutomata();
        private readonly Action _onFinished;

        public EventSystem eventSystem { get; }
        
        public RectTransform selectorTr { get; }
        
        /// <summary>
        /// May be null; each title write is skipped in that case.
        /// </summary>
        private TMP_Text _navigationLabel { get; }

        /// <summary>
        /// Null when the stack is empty or the top state isn't a MenuSection.
        /// </summary>
        public MenuSection currentNavigationSection => _pushDownAutomata.Peek() as MenuSection;

        public Navigator(EventSystem eventSystem, TMP_Text titleText, RectTransform selectorTr, Action onFinished)
        {
            this.eventSystem = eventSystem;
            this.selectorTr = selectorTr;
            _navigationLabel = titleText;
            _onFinished = onFinished;
        }

        public void NavigateTo(MenuSection destination)
        {
            NavigateTo(destination, LocalizationManager.GetLocalizedValue(destination.sectionNameKey));
        }

        public void NavigateTo(MenuSection destination, string titleText)
        {
            if (destination == null)
            {
                Debug.LogError("Navigate to a null destination");
                return;
            }

            _pushDownAutomata.Push(destination);

            if (_navigationLabel)
            {
                _navigationLabel.text = titleText;
            }
        }

        public void GoBack()
        {
            // Example: with stack [Main, Video], GoBack disposes Video and shows Main's title. A
            // second GoBack empties the stack and fires onFinished.
            PopState();

            if (_pushDownAutomata.IsEmpty)
            {
                _onFinished?.Invoke();
            }
            else
            {
                MenuSection menuSection = _pushDownAutomata.currentState as MenuSection;

                if (_navigationLabel)
                {
                    _navigationLabel.text = LocalizationManager.GetLocalizedValue(menuSection.sectionNameKey);
                }
            }
        }

        public void ClearNavigation()
        {
            // Unlike GoBack this never invokes _onFinished, so PausedState can clear the stack
            // while closing without triggering its resume callback again.
            while (!_pushDownAutomata.IsEmpty)
            {
                PopState();
            }
        }

        public void FocusElement(GameObject element)
        {
            eventSystem.SetSelectedGameObject(element);
        }

        public void PerformUpdate()
        {
            _pushDownAutomata.PerformUpdate();
        }

        public void PerformLateUpdate()
        {
            _pushDownAutomata.PerformLateUpdate();
        }

        private MenuSection PopState()
        {
            MenuSection previousSection = _pushDownAutomata.Pop() as MenuSection;

            // Unity's bool conversion is false for both null and destroyed sections, so Dispose is
            // skipped for them.
            if (previousSection)
            {
                previousSection.Dispose();
            }
            
            return previousSection;
        }
    }
}
