/*
 * Runs the pause menu as a component whose enabled flag is the paused state. Enabling it freezes
 * time, disables gameplay input, swaps in the menu's own EventSystem and opens the first menu
 * section. Disabling it undoes each of these and clears the navigation stack. Awake builds the
 * Navigator from the PauseMenu, Sections, Selector and Title children and configures every section
 * under Sections with it. Both the pause button and backing out of the last section resume through
 * the ResumeGame custom action found among the sections.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Game.Scripts.GameDirector.Playing.OptionsMenus.Sections;
using Services.Input;
using Services.Audio;
using UnityEngine.EventSystems;

namespace Game.Scripts.GameDirector.Playing
{
    public class PausedState : MonoBehaviour
    {
        public UnityEvent onPause;
        public UnityEvent onResume;

        private GameObject _pauseMenuObject;
        private OptionsMenus.Navigator _navigator;
        private Transform _sectionsTr;
        private EventSystem _pauseEventSystem;
        /// <summary>
        /// Remembers the EventSystem that was current before pausing, so OnDisable can turn it back
        /// on.
        /// </summary>
        private EventSystem _previousEventSystem;

        private void Awake()
        {
            _pauseMenuObject = transform.Find("PauseMenu").gameObject;
            Transform sectionsTr = _pauseMenuObject.transform.Find("Sections");
            RectTransform selector = _pauseMenuObject.transform.Find("Selector").GetComponent<RectTransform>();
            _pauseEventSystem = GetComponentInChildren<EventSystem>(true);
            TMP_Text title = _pauseMenuObject.transform.Find("Title").GetComponentInChildren<TMP_Text>();
            
            // ResumeGame is the navigator's onFinished callback, so backing out of the last
            // section resumes the game.
            _navigator = new OptionsMenus.Navigator(_pauseEventSystem, title, selector, ResumeGame);
            
            // Every direct child of Sections must carry a MenuSection; a child without one makes
            // GetComponent return null and Configure throw.
            for (int i = sectionsTr.childCount - 1; i >= 0; i--)
            {
                sectionsTr.GetChild(i).GetComponent<MenuSection>().Configure(_navigator);
            }
        }

        public void DisableMenuInput()
        {
            _pauseEventSystem.enabled = false;
        }
        
        public void OnEnable()
        {
            onPause?.Invoke();
            // Unlike NotificationState's 0.0001, time is fully stopped here.
            Time.timeScale = 0;
            _pauseMenuObject.SetActive(true);
            InputService.Disable();
            AudioService.PlaySound("AUDIO_Pause");

            DisableCurrentEventSystem();
	        _pauseEventSystem.enabled = true;

            _sectionsTr = _pauseMenuObject.transform.Find("Sections");
            // Looks up the first MenuSection under Sections, including inactive ones, and opens it
            // as the root of the navigation stack.
            MenuSection firstSection = _sectionsTr.GetComponentInChildren<MenuSection>(true);
            _navigator.NavigateTo(firstSection);
        }

        public void Update()
        {
            _navigator.PerformUpdate();

            if (InputService.HandlerForOptionsMenu.pauseIsPressedDown)
            {
                ResumeGame();
            }
        }

        public void LateUpdate()
        {
            _navigator.PerformLateUpdate();
        }

        public void OnDisable()
        {
            onResume.Invoke();
            Time.timeScale = 1;
            // ClearNavigation doesn't invoke onFinished, so disabling doesn't call back into
            // ResumeGame.
            _navigator.ClearNavigation();
            _pauseMenuObject.SetActive(false);
            AudioService.PlaySound("AUDIO_Resume");
            InputService.Enable();

            EnablePreviousEventSystem();
        }

        private void ResumeGame()
        {
            // Relies on _sectionsTr, which is only set in OnEnable.
            _sectionsTr.GetComponentInChildren<OptionsMenus.CustomActions.ResumeGame>(true).Execute();
        }
        
        private void DisableCurrentEventSystem()
        {
            // Nothing is stored when there is no current EventSystem or the pause one is already
            // current.
            if (!EventSystem.current || EventSystem.current == _pauseEventSystem)
            {
                return;
            }

            _previousEventSystem = EventSystem.current;
            _previousEventSystem.enabled = false;
        }

        private void EnablePreviousEventSystem()
        {
            if (_previousEventSystem)
            {
                _previousEventSystem.enabled = true;
            }
        }
    }
}
