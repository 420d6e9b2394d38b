/*
 * Abstract base that lets an options-menu panel act as an IState in the navigator's pushdown
 * automaton. Configure must run first. It stores the navigator, finds the Elements and optional
 * HelperElements children and the CanvasGroup, and starts the panel hidden and non-interactive.
 * Enter and exit switch visibility and interactivity around the subclass hooks. Each update first
 * checks the UI cancel button, which calls the navigator's GoBack and skips OnUpdate for that
 * frame.
 */
using Game.Combat.Common;
using Services.Input;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.Sections
{
    public abstract class MenuSection :
        MonoBehaviour, IState, IConfigurable<OptionsMenus.Navigator>
    {
        public string sectionNameKey;

        protected OptionsMenus.Navigator _navigator;
        
        protected Transform _optionsContainerTr;
        
        protected Transform _helperElements;
        
        protected CanvasGroup _canvasGroup;

        private float _startedTime;

        public void Configure(OptionsMenus.Navigator dependency)
        {
            _navigator = dependency;
            // The "Elements" child is required, since SetContentVisibleStatus uses it without a
            // check; "HelperElements" and the CanvasGroup may be absent.
            _optionsContainerTr = transform.Find("Elements");
            _helperElements = transform.Find("HelperElements");
            _canvasGroup = GetComponent<CanvasGroup>();

            SetContentVisibleStatus(false);
            SetElementInteractionStatus(false);
            
            OnConfigured();
        }

        protected abstract void OnConfigured();

        /// <summary>
        /// Left empty; all setup happens in Configure.
        /// </summary>
        public void Initialize(IState parent, Transform objectTransform)
        {
        }

        public void PerformEnter(DataBundle dataBundle)
        {
            _startedTime = Time.time;
            // Content is made visible before OnEnter, so elements are active in the hierarchy when
            // subclasses pick one to focus.
            SetContentVisibleStatus(true);
            SetElementInteractionStatus(true);
            OnEnter(dataBundle);
        }

        protected abstract void OnEnter(DataBundle dataBundle);

        public void PerformUpdate()
        {
            if (HandleInput())
            {
                return;
            }

            OnUpdate();
        }

        protected abstract void OnUpdate();

        public void PerformFixedUpdate()
        {
            OnFixedUpdate();
        }

        public void PerformLateUpdate()
        {
            OnLateUpdate();
        }

        protected abstract void OnLateUpdate();

        protected abstract void OnFixedUpdate();

        public void PerformExit()
        {
            SetContentVisibleStatus(false);
            SetElementInteractionStatus(false);
            // Content is hidden and made non-interactive before the subclass's OnExit runs.
            OnExit();
        }

        protected abstract void OnExit();

        public abstract void Dispose();

        public string Name()
        {
            return name;
        }

        public StateExitResult GetCompletionResult()
        {
            // Sections always report a completed result.
            return StateExitResult.CreateCompletedResult();
        }

        public void StartTime(float time)
        {
            _startedTime = time;
        }

        public float StartTime()
        {
            return _startedTime;
        }

        public bool Active { get; set; }

        private void SetElementInteractionStatus(bool status)
        {
            if (!_canvasGroup)
            {
                return;
            }

            _canvasGroup.interactable = status;
        }

        protected virtual bool HandleInput()
        {
            // Returning false lets the frame continue into OnUpdate.
            if (!InputService.HandlerForUI.cancelIsPressedDown)
            {
                return false;
            }

            _navigator.GoBack();
            return true;
        }

        protected virtual void SetContentVisibleStatus(bool visibleStatus)
        {
            _optionsContainerTr.gameObject.SetActive(visibleStatus);

            if (_helperElements)
            {
                _helperElements.gameObject.SetActive(visibleStatus);
            }
        }
    }
}
