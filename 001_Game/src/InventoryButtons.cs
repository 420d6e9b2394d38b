/*
 * Colours a button's child text to match the button's highlighted or normal colour when it is
 * selected or unselected, and plays a browse sound on selection.
 */
using Services.Audio;
using UnityEngine;
using UnityEngine.UI;

public class InventoryButtons : MonoBehaviour
{
    public class AudioEvents
    {
        public const string INVENTORY_MOVE = "UI_Inventory_Browse";
    }
    private Text buttontext;
    private Button thisButton;
    bool started = false;
    // Use this for initialization
    void Start()
    {
        buttontext = this.GetComponentInChildren<Text>();
        thisButton = this.GetComponent<Button>();
        started = true;
    }

    public void SelectedButton()
    {
        // Selection events that arrive before Start has cached the text and button are ignored.
        if (started)
        {
            AudioService.PlaySound(AudioEvents.INVENTORY_MOVE);
            buttontext.color = thisButton.colors.highlightedColor;
        }
    }

    public void UnselectedButton()
    {
        if (started)
        {
            buttontext.color = thisButton.colors.normalColor;
        }
    }

}
