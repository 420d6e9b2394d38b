/*
 * Sets the text of a TextMeshPro label on the same object to the localized value of key, then
 * raises onLocalized. It runs in Awake and, if localizeOnEnable is set, again on every enable.
 */
using System;
using TMPro;
using UnityEngine;

namespace Game.Scripts.Components {
  public class LocalizedLabel : MonoBehaviour {
    public bool localizeOnEnable;

    public Action onLocalized;

    public string key;

    private void Awake() {
      LocalizeText();
    }

    private void OnEnable() {
      if(localizeOnEnable) {
        // On first activation Awake and OnEnable both run, so with the flag set the text is
        // localized twice.
        LocalizeText();
      }
    }

    protected void LocalizeText() {
      if(key == string.Empty) {
        return;
      }

      TMP_Text text = GetComponent<TMP_Text>();

      if(text == null) {
        return;
      }

      text.text = LocalizationManager.GetLocalizedValue(key);
      onLocalized?.Invoke();
    }
  }
}
