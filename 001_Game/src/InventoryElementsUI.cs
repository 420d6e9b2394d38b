/*
 * Builds and drives the inventory panel. It spawns one UI entry per item in the inventory
 * manager's current list and tracks which entry the UI event system has selected. It fills the
 * name and description labels and scrolls the row so the selection stays in view. Entries report
 * selection through a callback given at setup, and each selection is passed on to listeners
 * through onSelectionChanged. Opening and closing the panel raises inventory events on the event
 * queue, and closing destroys the spawned entries.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Outriders.Events;
using Services;
using Services.Audio;
using UnityEngine.Events;
using ScrapRiders.GameGUI.Inventory;

public class InventoryElementsUI : MonoBehaviour
{
    //References
    public GameObject parentElementsUI;
    public GameObject prefabOjectInventory;
    public GameObject inventoryObjects;
    public EventSystem inventoryEventSystem;
    public Action<InventoryObjectUI> onSelectionChanged;

    //Private Variables 
    private TMP_Text objectNameLabel = null;
    private TMP_Text descriptionLabel = null;
    private HorizontalLayoutGroup _horizontalLayoutGroup = null;
    private InventoryObjectUI[] _allObjects = null;
    private InventoryObjectUI _currentSelected = null;

    #region Unity

    /// <summary>
    /// Looks up missing references by hierarchy path, then hides the panel;
    /// SetParentElementsActive(false) also clears any entries.
    /// </summary>
    private void Start()
    {
        if (parentElementsUI == null)
        {
            parentElementsUI = transform.Find("ParentElementsUI").gameObject;
        }

        Transform objectsGrp = parentElementsUI.transform.Find("ObjectsGroup");
        LoadInventoryObjects();

        Transform objectDetail = objectsGrp.Find("ObjectDetail");
        objectNameLabel = objectDetail.Find("Title").GetComponent<TMP_Text>();
        descriptionLabel = objectDetail.Find("Description").GetComponent<TMP_Text>();

        if (inventoryEventSystem == null)
        {
            inventoryEventSystem = parentElementsUI.transform.Find("EventSystem").GetComponent<EventSystem>();
            inventoryEventSystem.firstSelectedGameObject = transform.parent.gameObject;
        }

        _horizontalLayoutGroup = inventoryObjects.GetComponent<HorizontalLayoutGroup>();

        SetParentElementsActive(false);
    }

    #endregion

    #region Public

    /// <summary>
    /// Returns false and creates no entries when the inventory is empty, so callers can back out
    /// instead of focusing a first item that does not exist.
    /// </summary>
    public bool InstantiateInventoryObjects()
    {
        // In Unity, Destroy removes objects at the end of the frame, so old children stay in the
        // hierarchy next to the new ones until then.
        DestroyInventoryChildren();

        LoadInventoryObjects();

        List<currentInvObject> currentInventory = InventoryManager.GetCurrentInventory().current_objects;

        if (currentInventory.Count <= 0)
        {
            return false;
        }

        int totalObjects = currentInventory.Count;

        _allObjects = new InventoryObjectUI[totalObjects];

        for (int i = 0; i < totalObjects; i++)
        {
            currentInvObject inventoryObject = currentInventory[i];
            var go = Instantiate(prefabOjectInventory, inventoryObjects.transform, false);
            InventoryObjectUI uiObject = go.GetComponent<InventoryObjectUI>();
            // The index stored with each entry drives UpdateInventoryScroll. The entry calls
            // OnItemSelected when the event system selects it.
            uiObject.Setup(inventoryObject, i, OnItemSelected);
            _allObjects[i] = uiObject;
        }

        return true;
    }

    /// <summary>
    /// Every entry not in combine mode is reset to its normal sprite. The new selection then always
    /// gets the outlined sprite, even if it was in combine mode.
    /// </summary>
    private void OnItemSelected(InventoryObjectUI selectedItem)
    {
        _currentSelected = selectedItem;

        foreach (InventoryObjectUI item in _allObjects)
        {
            if (!item.IsInCombinedMode)
            {
                item.SetNormalMode();
            }
        }

        if (selectedItem.IsInCombinedMode)
        {
            selectedItem.SetSelectedMode();
        }

        _currentSelected.SetSelectedMode();

        objectNameLabel.enabled = true;
        descriptionLabel.enabled = true;

        string objectId = selectedItem.inventoryObject.id;
        string objectDescKey = InventoryManager.GetInventoryObjectInfo(objectId);
        objectNameLabel.text = GetItemName(objectId);
        descriptionLabel.text = GetLocalizedValue(objectDescKey);

        AudioService.PlaySound("UI_Inventory_Browse");

        UpdateInventoryScroll();

        // Listeners run last, after the labels and the scroll position have been updated.
        onSelectionChanged?.Invoke(selectedItem);
    }

    public void FocusFirstInventoryObject()
    {
        // Needs InstantiateInventoryObjects to have returned true; with no entries, index 0 does
        // not exist.
        inventoryEventSystem.SetSelectedGameObject(_allObjects[0].gameObject);
    }

    public void FocusElementById(string id)
    {
        // Matches entries on the inventory id; Array.Find returns null when no entry has that id.
        var item = Array.Find(_allObjects, (InventoryObjectUI inventoryObject) => inventoryObject.inventoryObject.id == id);
        inventoryEventSystem.SetSelectedGameObject(item.gameObject);
    }

    public void SetParentElementsActive(bool isActive)
    {
        // The open and close events are raised only when visibility actually changes, so repeated
        // calls with the same value stay silent. Closing destroys the entries every time.
        bool currentState = parentElementsUI.activeSelf;

        if (isActive == true)
        {
            // enable inventory
            if (currentState == false)
                EventQueue.instance.NotifyEventAsync("Inventory_Opened");
        }
        else
        {
            // disable inventory
            if (currentState == true)
                EventQueue.instance.NotifyEventAsync("Inventory_Closed");

            DestroyInventoryChildren();
        }

        parentElementsUI.SetActive(isActive);
    }

    public InventoryObjectUI GetCurrentSelected()
    {
        return _currentSelected;
    }

    public static string GetItemName(string itemId)
    {
        return GetLocalizedValue(InventoryManager.GetItemNameFromObjectId(itemId));
    }
    #endregion

    #region Private


    private void DestroyInventoryChildren()
    {
        LoadInventoryObjects();
        // clean inventory objects
        foreach (Transform child in inventoryObjects.transform)
        {
            Destroy(child.gameObject);
        }
    }

    private void LoadInventoryObjects()
    {
        // Uses Unity's object check, so a reference that is assigned and still alive skips the
        // path lookup.
        if (inventoryObjects) return;
        inventoryObjects = transform.Find("ParentElementsUI/Box/Content/InventoryObjects").gameObject;
    }

    /// <summary>
    /// Scrolls by shifting the layout group's left padding in 32-unit steps, one step per entry,
    /// with six entries visible at once.
    /// </summary>
    private void UpdateInventoryScroll()
    {
        RectOffset padding = _horizontalLayoutGroup.padding;

        // The number of entries hidden off the left is the negative padding divided by 32.
        // Example: with padding.left at -64, two entries are hidden and indices 2 to 7 are
        // visible. Selecting index 9 lowers the padding by 64 to -128; selecting index 1 instead
        // raises it by 32 to -32.
        int numberOfEntries = Mathf.Abs(padding.left) / 32;
        int visibleEntries = 6;

        int lastEntryVisible = numberOfEntries + visibleEntries - 1;
        int currentIndex = _currentSelected.selectionIndex;

        if (currentIndex < numberOfEntries)
        {
            padding.left += 32 * (numberOfEntries - currentIndex);
        }
        else if (currentIndex > lastEntryVisible)
        {
            padding.left -= 32 * (currentIndex - lastEntryVisible);
        }

        _horizontalLayoutGroup.padding = padding;

        // Forces the new padding to take effect in this frame instead of at the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_horizontalLayoutGroup.GetComponent<RectTransform>());
    }

    private static string GetLocalizedValue(string key)
    {
        return LocalizationManager.GetLocalizedValue(key);
    }

    #endregion
}
