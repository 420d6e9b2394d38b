/*
 * Reads the text already shown by a text component once and keeps it as a localization key. On
 * Start and on each OnEnable it replaces that text with the value LocalizationManager returns for
 * the key. The key comes from Text, TextMesh, TextMeshPro or TextMeshProUGUI, and when several are
 * attached the last one checked wins. The result is written to every such component, and then
 * onLocalizationDone receives the GameObject and the new text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class LocalizableString : MonoBehaviour
{
    private string originalText = "";
    /// <summary>
    /// An empty originalText means no key has been captured yet. Once it is set it is never
    /// re-read, so the localized text written back is not taken as the next key.
    /// </summary>
    private bool OriginalTextHasValue { get { return originalText != string.Empty; } }

    public UnityEvent<GameObject, string> onLocalizationDone;

    public string getOriginalText()
    {
        ExtractOriginalText();
        return originalText;
    }

    void Start()
    {
        ExtractOriginalText();
        Localize();
    }

    void OnEnable()
    {
        ExtractOriginalText();
        Localize();
    }

    public void Localize()
    {
        string localizedText = LocalizationManager.GetLocalizedValue(originalText);

        Text uiText = GetComponent<Text>();
        if (uiText)
        {
            uiText.text = localizedText;
        }

        TextMesh tMesh = GetComponent<TextMesh>();
        if (tMesh)
        {
            tMesh.text = localizedText;
        }

        TextMeshPro tmp = GetComponent<TextMeshPro>();
        if (tmp)
        {
            tmp.text = localizedText;
        }

        TextMeshProUGUI tmpugui = GetComponent<TextMeshProUGUI>();
        if (tmpugui)
        {
            tmpugui.text = localizedText;
        }


        // Fires even when no text component is attached; listeners then get whatever
        // GetLocalizedValue returned for the key.
        onLocalizationDone?.Invoke(this.gameObject, localizedText);
    }

    void ExtractOriginalText()
    {
        if (OriginalTextHasValue) return;

        if (GetComponent<Text>() != null)
        {
            originalText = GetComponent<Text>().text;
        }

        if (GetComponent<TextMesh>() != null)
        {
            originalText = GetComponent<TextMesh>().text;
        }

        if (GetComponent<TextMeshPro>() != null)
        {
            originalText = GetComponent<TextMeshPro>().text;
        }

        if (GetComponent<TextMeshProUGUI>() != null)
        {
            originalText = GetComponent<TextMeshProUGUI>().text;
        }


    }
}
