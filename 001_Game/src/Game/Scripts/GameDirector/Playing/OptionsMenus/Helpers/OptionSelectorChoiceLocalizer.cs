/*
 * Callback that sets a selector label's text to the localized value of the chosen choice's key.
 */
using TMPro;
using UnityEngine;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.Helpers
{
    public class OptionSelectorChoiceLocalizer : MonoBehaviour
    {
        public void OnLabelTextSet(TMP_Text label, int index, string newKey)
        {
            label.text = LocalizationManager.GetLocalizedValue(newKey);
        }
    }
}
