/*
 * Menu entry bound to a setting through a PropertySaver on the same GameObject, driving either a
 * Slider or an OptionSelector on that object. LoadValue copies the stored value into the control
 * and subscribes to its change event. From then on every change plays a sound and is saved
 * immediately. SaveValue writes the control's current value on request. Highlighting recolors
 * every TextMeshProUGUI under the element's parent, so sibling labels change color too.
 */
using Game.GUIComponents.OptionSelector;
using Game.Scripts.GameDirector.Playing.OptionsMenus.Elements;
using Services.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus
{
    public class PropertyElement : MenuElement
    {
        private TextMeshProUGUI[] _textMeshProUguis;

        protected PropertySaver _propertySaver;

        protected override void PerformAwake()
        {
            // Searches from the parent and includes inactive children, so labels beside the
            // control are recolored as well.
            _textMeshProUguis = transform.parent.GetComponentsInChildren<TextMeshProUGUI>(true);
            _propertySaver = GetComponent<PropertySaver>();
            playSubmitSound = false;    // Sound will be played only if change actually happened
        }

        protected override void PerformSelection()
        {
            SetTextColor(Color.yellow);
        }

        protected override void PerformDeselection()
        {
            SetTextColor(Color.white);
        }

        protected override void PerformSubmission()
        {
        }

        public override void LoadValue()
        {
            Slider slider = GetComponent<Slider>();
            if (slider)
            {
                // Unboxing requires the saver to return a boxed float exactly; a boxed int or
                // double would throw InvalidCastException here.
                slider.value = (float)_propertySaver.GetValue();
                // Remove-then-add keeps a single subscription even though sections call LoadValue
                // on every enter.
                slider.onValueChanged.RemoveListener(OnSliderValueChanged);
                slider.onValueChanged.AddListener(OnSliderValueChanged);
            }
            else
            {
                OptionSelector optionsSelector = GetComponent<OptionSelector>();
                if (optionsSelector)
                {
                    // Needs a boxed int; VideoPropertySaver returns 0 for enabled and 1 for
                    // disabled on this path.
                    optionsSelector.index = (int)_propertySaver.GetValue();
                    optionsSelector.onSelectedIndexUpdated.RemoveListener(OnOptionsSelectorChanged);
                    optionsSelector.onSelectedIndexUpdated.AddListener(OnOptionsSelectorChanged);
                }
            }
        }

        public override void SaveValue()
        {
            Slider slider = GetComponent<Slider>();
            if (slider)
            {
                _propertySaver.Save(slider.value);
            }
            else
            {
                OptionSelector optionsSelector = GetComponent<OptionSelector>();
                if (optionsSelector)
                {
                    _propertySaver.Save(optionsSelector.index);
                }
            }
        }

        /// <summary>
        /// Only restores the unselected text color; the stored value is not touched.
        /// </summary>
        public override void Reset()
        {
            SetTextColor(Color.white);
        }

        private void SetTextColor(Color color)
        {
            foreach (TextMeshProUGUI textMeshProUGUI in _textMeshProUguis)
            {
                textMeshProUGUI.color = color;
            }
        }

        private void OnSliderValueChanged(float value)
        {
            AudioService.PlaySound("UI_Select");
            _propertySaver.Save(value);
        }

        private void OnOptionsSelectorChanged(int value)
        {
            AudioService.PlaySound("UI_Select");
            _propertySaver.Save(value);
        }
    }
}
