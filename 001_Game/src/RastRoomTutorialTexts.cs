/*
 * Fills four tutorial labels with localized text each time the object is enabled, and hides the
 * inventory-related labels while the inventory is open. Listeners for the inventory opened and
 * closed events are added in Start and removed in OnDestroy. Closing the inventory shows labels
 * two to four again but leaves the inventory button hidden.
 */
using Outriders.Events;
using TMPro;
using UnityEngine;

public class RastRoomTutorialTexts : MonoBehaviour
{
    public TextMeshProUGUI tutorialText1;
    public TextMeshProUGUI tutorialText2;
    public TextMeshProUGUI tutorialText3;
    public TextMeshProUGUI tutorialText4;
    public GameObject invButton;

    void Start()
    {
        EventQueue.instance.AddListener("Inventory_Opened", OnInventoryOpened);
        EventQueue.instance.AddListener("Inventory_Closed", OnInventoryClosed);
    }

    /// <summary>
    /// Removing the listeners here stops the event queue from calling handlers on this object after
    /// it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        EventQueue.instance.RemoveListener("Inventory_Opened", OnInventoryOpened);
        EventQueue.instance.RemoveListener("Inventory_Closed", OnInventoryClosed);
    }

    private void OnEnable()
    {
        // Runs on every enable, so each label's text is fetched again from LocalizationManager.
        LaunchText1();
        LaunchText2();
        LaunchText3();
        LaunchText4();
    }

    void LaunchText1()
    {
        var textID = "exploration_tutorial_move_part";
        var text1 = LocalizationManager.GetLocalizedValue(textID);

        tutorialText1.text = text1;
    }

    void LaunchText2()
    {
        var textID = "exploration_tutorial_open_intentory_part";
        var text2 = LocalizationManager.GetLocalizedValue(textID);

        tutorialText2.text = text2;
    }

    void LaunchText3()
    {
        var textID = "exploration_tutorial_combine_part";
        var text3 = LocalizationManager.GetLocalizedValue(textID);

        tutorialText3.text = text3;
    }

    void LaunchText4()
    {
        var textID = "exploration_tutorial_use_item_part";
        var text4 = LocalizationManager.GetLocalizedValue(textID);

        tutorialText4.text = text4;
    }

    /// <summary>
    /// The move hint in tutorialText1 stays visible; only the inventory, combine and use hints and
    /// the button are hidden.
    /// </summary>
    private void OnInventoryOpened(Outriders.Events.Event eventData)
    {
        tutorialText2.gameObject.SetActive(false);
        tutorialText3.gameObject.SetActive(false);
        tutorialText4.gameObject.SetActive(false);
        invButton.SetActive(false);
    }

    private void OnInventoryClosed(Outriders.Events.Event eventData)
    {
        tutorialText2.gameObject.SetActive(true);
        tutorialText3.gameObject.SetActive(true);
        tutorialText4.gameObject.SetActive(true);
    }
}
