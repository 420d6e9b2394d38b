/*
 * Runs the inventory's combine mode. Entering with a chosen item fixes it as the first ingredient,
 * and later selection changes from the inventory UI fill the second. A confirm press asks the
 * inventory manager to merge the two items. The contextual label shows a localized sentence with
 * both names filled in, and the confirm and cancel buttons show only while the state is entered. A
 * successful merge rebuilds the list and focuses the new item, a failed one flashes both items
 * red, and cancel returns the parent machine to the normal state.
 */
using System.Collections;
using TMPro;
using ElreZo.StateMachine;
using UnityEngine;
using Services.Audio;
using Services.InputService.Handlers;
using Services.Input;

public class InventoryCombineState : State
{
    public const string COMBINE_SENTENCE_KEY = "combine_sentence";
    /// <summary>
    /// Placeholder markers inside the localized combine sentence; UpdateCombineText replaces them
    /// with the two item names.
    /// </summary>
    public const string COMBINE_OBJECT_CHUNK_1 = "###1###";
    public const string COMBINE_OBJECT_CHUNK_2 = "###2###";

    private TMP_Text contextualLabel;
    private IInventoryHandler _input;
    private CombinableObject _combinableObject1;
    private CombinableObject _combinableObject2;
    private GameObject _confirmCombineAction;
    private GameObject _cancelCombineAction;
    private string _combineSentence;

    /// <summary>
    /// Pairs a UI entry with its display name. Because this is a struct, assigning it copies it, so
    /// _combinableObject2 can be edited without changing _combinableObject1. The id property reads
    /// through inventoryObject, so it needs that field set.
    /// </summary>
    private struct CombinableObject
    {
        public InventoryObjectUI inventoryObject;

        public string name;
        public string id
        {
            get
            {
                return inventoryObject.inventoryObject.id;
            }
        }
    }

    /// <summary>
    /// The selection subscription is made once, here. OnSelectionChange checks Active, so events
    /// that arrive outside combine mode are ignored.
    /// </summary>
    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        _input = InputService.HandlerForInventory;
        InventoryElementsUI inventoryElementsUI = SelectorsManager.InventoryElementsUi;
        Transform paranElementsUi = inventoryElementsUI.transform.Find("ParentElementsUI");
        contextualLabel = paranElementsUi.Find("Contextual/Text").GetComponent<TMP_Text>();
        Transform actions = paranElementsUi.Find("Actions");
        _confirmCombineAction = actions.Find("Combine_Confirm").gameObject;
        _cancelCombineAction = actions.Find("Combine_Cancel").gameObject;

        inventoryElementsUI.onSelectionChanged += OnSelectionChange;

        SetActionButtonsVisibleStatus(false);
        SetContextualLabelVisibleState(false);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        _combineSentence = LocalizationManager.GetLocalizedValue(COMBINE_SENTENCE_KEY);
        InventoryObjectUI invObj = (InventoryObjectUI)bundle.GetObject();
        invObj.SetCombineMode();
        string itemName = InventoryElementsUI.GetItemName(invObj.inventoryObject.id);
        _combinableObject1 = new CombinableObject() { name = itemName, inventoryObject = invObj };
        // Both slots start as the same item. PerformUpdate treats this as no second item chosen
        // yet, and UpdateCombineText shows the second name as "...".
        _combinableObject2 = _combinableObject1;
        SetActionButtonsVisibleStatus(true);
        SetContextualLabelVisibleState(true);
        UpdateCombineText();
    }

    public override void PerformExit()
    {
        base.PerformExit();
        SetContextualLabelVisibleState(false);
        SetActionButtonsVisibleStatus(false);
    }

    public override void PerformUpdate()
    {
        if (_input.combineIsPressedDown || _input.useIsPressedDown)
        {
            // Pressing confirm before moving to a different item does nothing.
            if (_combinableObject1.inventoryObject == _combinableObject2.inventoryObject)
            {
                return;
            }

            InventoryElementsUI inventoryElementsUI = SelectorsManager.InventoryElementsUi;
            // Gives the current selection, which is slot two, the framed combine sprite while the
            // result or error plays out.
            inventoryElementsUI.GetCurrentSelected().SetCombineMode();
            string newObj = InventoryManager.CombineObjects(_combinableObject1.id, _combinableObject2.id);

            // CombineObjects returns the literal "none" when the pair has no result. Any other
            // value is used as the id of the new item to focus after the list is rebuilt.
            if (newObj != "none")
            {
                // Resets both stored entries and switches the parent to the normal state before
                // the list is rebuilt and the new item focused.
                ExitFromCombineMode();
                AudioService.PlaySound("UI_Inventory_Browse");
                inventoryElementsUI.InstantiateInventoryObjects();
                inventoryElementsUI.FocusElementById(newObj);
            } else {
                // Runs as a coroutine so the red flash can last 0.2 seconds without blocking the
                // update loop.
                StartCoroutine(CombinationError());
            }
        }

        if (_input.cancelIsPressedDown)
        {
            ExitFromCombineMode();
        }
    }

    private void SetActionButtonsVisibleStatus(bool status)
    {
        _confirmCombineAction.SetActive(status);
        _cancelCombineAction.SetActive(status);
    }

    private void OnSelectionChange(InventoryObjectUI selectedItem)
    {
        // This check is needed because the subscription made in Initialize stays in place after
        // the state exits.
        if (!Active)
        {
            return;
        }

        // Only slot two changes here; slot one stays fixed to the item that combine mode was
        // entered with.
        string invObjId = LocalizationManager.GetLocalizedValue(InventoryManager.GetItemNameFromObjectId(selectedItem.inventoryObject.id));
        _combinableObject2.name = invObjId;
        _combinableObject2.inventoryObject = selectedItem;
        UpdateCombineText();
    }

    IEnumerator CombinationError()
    {
        InventoryObjectUI item1 = _combinableObject1.inventoryObject;
        InventoryObjectUI item2 = _combinableObject2.inventoryObject;
        AudioService.PlaySound("SFX_access_denied");
        item1.PutInRed();
        item2.PutInRed();

        yield return new WaitForSeconds(0.2f);

        item1.ResetColor();
        item2.ResetColor();

        // After the wait, combine mode is ended only if the state is still active and still holds
        // the same first item. This way, a cancel or a new combine session started during the 0.2
        // seconds is not ended by this older coroutine.
        if (Active && _combinableObject1.inventoryObject == item1)
        {
            ExitFromCombineMode();
        }

    }

    private void ExitFromCombineMode()
    {
        _combinableObject1.inventoryObject.SetNormalMode();
        _combinableObject2.inventoryObject.SetNormalMode();
        // Resetting both slots to default empties them; their id cannot be read until PerformEnter
        // fills them again.
        _combinableObject1 = new CombinableObject();
        _combinableObject2 = new CombinableObject();
        ParentStateMachineMb.SetCurrentState(InventoryStateMachine.NORMAL_STATE);
    }

    private void SetContextualLabelVisibleState(bool state)
    {
        contextualLabel.transform.parent.gameObject.SetActive(state);
    }

    private void UpdateCombineText()
    {
        // Shown in place of the second name while both slots hold items with the same name.
        string combineObject2 = "...";

        if (_combinableObject2.name != _combinableObject1.name)
        {
            combineObject2 = _combinableObject2.name;
        }

        // Example: with the sentence "Combine ###1### with ###2###", a first item named Key and no
        // second item chosen, the label becomes "Combine <color=yellow>Key</color> with
        // <color=green>...</color>".
        string contextualText = _combineSentence.Replace(COMBINE_OBJECT_CHUNK_1, $"<color=yellow>{_combinableObject1.name}</color>").Replace(COMBINE_OBJECT_CHUNK_2, $"<color=green>{combineObject2}</color>");
        contextualLabel.text = contextualText;
    }
}
