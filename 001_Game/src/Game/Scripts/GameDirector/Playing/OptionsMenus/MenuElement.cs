/*
 * Base for selectable options-menu entries that forwards Unity EventSystem select, deselect and
 * submit events. Each event goes first to the owning section's callback and then to a subclass
 * hook. Configure supplies the navigator and callbacks; before it runs, the null-conditional
 * invokes just skip the callbacks. Subclasses provide Awake-time setup and the load, save and
 * reset behaviour that sections call on every element.
 */
using Game.Scripts.GameDirector.Playing.OptionsMenus.Sections;
using Services.Audio;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus
{
    public abstract class MenuElement : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler
    {
        public delegate void OnSelected(MenuElement gameObject);
        
        public delegate void OnDeselected(MenuElement gameObject);

        public delegate void OnSubmitted(MenuElement gameObject);
        
        public RectTransform anchorTransform; // Visual element to which the "selection cursor" is placed when selected, the object own rect is default.
        public bool playSubmitSound = true;
        
        private RectTransform _rectTransform;
        protected Navigator _navigator;
        private OnSelected onSelected;
        private OnDeselected onDeselected;
        private OnSubmitted onSubmitted;

        /// <summary>
        /// _rectTransform is only assigned in Awake, so reading this before Awake throws.
        /// </summary>
        public Vector2 sizeDelta => _rectTransform.sizeDelta;

        /// <summary>
        /// Falls back to the element's own RectTransform when no anchorTransform is assigned.
        /// </summary>
        public Vector3 anchorPosition =>
            anchorTransform ? anchorTransform.position : _rectTransform.position;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            PerformAwake();
        }

        protected abstract void PerformAwake();

        public void Configure(Navigator navigator, OnSelected onSelectedDelegate, OnDeselected onDeselectedDelegate, OnSubmitted onSubmittedDelegate)
        {
            _navigator = navigator;
            onSelected = onSelectedDelegate;
            onDeselected = onDeselectedDelegate;
            onSubmitted = onSubmittedDelegate;
        }

        public void OnSelect(BaseEventData eventData)
        {
            // The section callback runs before the subclass hook, so PropertySection records the
            // last selection before PropertyElement recolors its text.
            onSelected?.Invoke(this);
            PerformSelection();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            onDeselected?.Invoke(this);
            PerformDeselection();
        }

        public void OnSubmit(BaseEventData eventData)
        {
            // Order is section callback, then the optional "UI_Select" sound, then the subclass
            // hook; PropertyElement turns the sound off in its Awake.
            onSubmitted?.Invoke(this);

            if (playSubmitSound)
            {
                AudioService.PlaySound("UI_Select");
            }

            PerformSubmission();
        }

        protected abstract void PerformSelection();

        protected abstract void PerformDeselection();

        protected abstract void PerformSubmission();

        public abstract void Reset();

        public abstract void LoadValue();

        public abstract void SaveValue();
    }
}
