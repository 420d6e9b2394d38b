/*
 * Represents one entry in the inventory panel. It holds the item data and list position it was set
 * up with, and reports selection by the UI event system through the callback given at setup. It
 * swaps its sprite among normal, outlined and framed versions to show its current mode. A red tint
 * marks a failed combination until ResetColor is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System;

public class InventoryObjectUI : MonoBehaviour, ISelectHandler
{
    public enum invObjectModes
    {
        normalMode,
        selectedMode,
        combineMode
    }

    public invObjectModes currentMode;
    public string spriteName;

    // references
    private Image objectImage;



    // variables
    public currentInvObject inventoryObject { get; private set; }
    public int selectionIndex { get; private set; }

    public bool IsInCombinedMode
    {
        get
        {
            return currentMode == invObjectModes.combineMode;
        }
    }

    private Action<InventoryObjectUI> _onSelected;

    /// <summary>
    /// Setup must run before any mode or colour method, because it caches the Image those methods
    /// write to.
    /// </summary>
    public void Setup(currentInvObject inventoryElement, int indexInList, Action<InventoryObjectUI> onSelected)
    {
        inventoryObject = inventoryElement;
        selectionIndex = indexInList;
        _onSelected = onSelected;
        // The GameObject is renamed to the item id; the sprite lookups here and the use path in
        // the normal state read this name.
        name = inventoryObject.id;

        transform.Find("Amount").GetComponent<TMP_Text>().text = inventoryObject.amount.ToString();
        objectImage = GetComponent<Image>();
        objectImage.sprite = InventoryManager.GetInventorySpriteNormal(name);
    }

    public void SetNormalMode()
    {
        currentMode = invObjectModes.normalMode;
        objectImage.sprite = InventoryManager.GetInventorySpriteNormal(name);
    }

    public void SetSelectedMode()
    {
        currentMode = invObjectModes.selectedMode;
        objectImage.sprite = InventoryManager.GetInventorySpriteOutlined(name);
    }

    public void SetCombineMode()
    {
        currentMode = invObjectModes.combineMode;
        objectImage.sprite = InventoryManager.GetInventorySpriteFramed(name);
    }

    public void OnSelect(BaseEventData eventData)
    {
        _onSelected?.Invoke(this);
    }

    public void PutInRed()
    {
        objectImage.color = Color.red;
    }

    public void ResetColor()
    {
        objectImage.color = Color.white;
    }
}
