/*
 * On the first Update after Start, treats the UI Text's content as a key and replaces it with the
 * localized control string for the current platform.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class GamePadString : MonoBehaviour
{

    bool startFrame = false;
    Text textToChange;

    void Start()
    {
        startFrame = true; textToChange = this.GetComponent<Text>();
    }
    void Update()
    {
        if (startFrame)
        {
            startFrame = false;
            textToChange.text = LocalizationManager.GetLocalizedValue(GamePadStringManager.GetGamePadString(textToChange.text));
        }
    }

}
