/*
 * Handles the inventory's default browsing mode. On entry it records the target the interactive
 * sensor had picked and switches the sensor off. It then builds and opens the item panel and shows
 * the use and combine buttons; with an empty inventory it sends the parent machine back to free
 * movement. Each update refreshes the buttons when the selected item changes and closes the
 * inventory on cancel. A use press tries the selected item on the recorded target, and a combine
 * press hands the selected item to the combine state.
 */
using TMPro;
using ElreZo.StateMachine;
using UnityEngine;
using Services.Audio;
using ScrapRiders.GameGUI.Inventory;
using Services.InputService.Handlers;
using Services.Input;

public class InventoryNormalState : State
{
	TMP_Text objectNameLabel;
	TMP_Text descriptionLabel;

	private bool selectedObject;

    InteractiveElement _focusedInteractiveElement = null;

    private IInventoryHandler _input;
    private InteractiveSensor sensor;
    private GameObject _useAction;
    private GameObject _combineAction;
    private InventoryElementsUI inventoryElementsUI;

    private string _currentFocused;

	public override void Initialize(IState parent, Transform objectTr) 
	{
		base.Initialize(parent, objectTr);
		_input = InputService.HandlerForInventory;
		inventoryElementsUI = SelectorsManager.InventoryElementsUi;
		Transform parentElementsUI = inventoryElementsUI.transform.Find("ParentElementsUI");
		Transform objectsGrp = parentElementsUI.Find("ObjectsGroup/ObjectDetail");
		objectNameLabel = objectsGrp.Find("Title").GetComponent<TMP_Text>();
		descriptionLabel = objectsGrp.Find("Description").GetComponent<TMP_Text>();
		Transform actions = parentElementsUI.Find("Actions");
		_useAction = actions.Find("Normal_Use").gameObject;
		_combineAction = actions.Find("Normal_StartCombine").gameObject;
		sensor = SelectorsManager.InteractiveSensor;
		objectNameLabel.enabled = false;
		descriptionLabel.enabled = false;
		inventoryElementsUI.SetParentElementsActive(false);
		SetActionButtonsVisibleStatus(false);
	}

	public override void PerformEnter(DataBundle bundle) 
	{
		base.PerformEnter(bundle);

		// Fetches a target only when none is stored; PerformExit and the close path clear it.
		if (!_focusedInteractiveElement)
		{
			_focusedInteractiveElement = SelectorsManager.InteractiveSensor.GetCurrentInteraciveElement();
		}

		// Deactivating the sensor's GameObject stops its trigger callbacks while the inventory is
		// open, so the target it holds stays unchanged.
		sensor.gameObject.SetActive(false);
		selectedObject = false;

		if (SelectorsManager.InventoryElementsUi.InstantiateInventoryObjects())
        {
            SelectorsManager.InventoryElementsUi.SetParentElementsActive(true);
            SelectorsManager.InventoryElementsUi.FocusFirstInventoryObject();
        }
		else
        {
			// Return to the FSM to start state
            (_parent as StateMachineMB).SetCurrentState("PlayerExploreFreeMove");
		}

        SetActionButtonsVisibleStatus(true);
	}

    public override void PerformUpdate()
    {
        // Compares ids, so the buttons and the use label are rebuilt only when the selection moves
        // to a different item, including on the first update.
        if (_currentFocused != inventoryElementsUI.GetCurrentSelected().inventoryObject.id)
        {
            _currentFocused = inventoryElementsUI.GetCurrentSelected().inventoryObject.id;
            SetActionButtonsVisibleStatus(true);
        }

        if (_input.cancelIsPressedDown)
		{
			// Exit from inventory and close it
			if (!selectedObject)
			{
				SelectorsManager.InventoryElementsUi.SetParentElementsActive(false);
				InventoryStateMachine sType = _parent as InventoryStateMachine;
                AudioService.PlaySound("MUS_InventoryClose");
                AudioService.PlaySound("UI_InteractiveInventory_Close");
                _focusedInteractiveElement = null;
                sType.GoToExploreState();
			}
			// Object is selected, show options and close info
			else
			{
                AudioService.PlaySound("UI_InteractiveInventory_Close");
                selectedObject = false;
			}
		}

		if (_input.useIsPressedDown)
		{
            // InventoryObjectUI.Setup renamed the entry's GameObject to its inventory id, so this
            // name is the item id.
            string idFromElemInves = SelectorsManager.InventoryElementsUi.GetCurrentSelected().name;
            AudioService.PlaySound("UI_Inventory_Browse");
            TryToUseObject(idFromElemInves);
            // Returning here skips the combine check, so a single frame never both uses an item
            // and starts combining.
            return;
        }

        if (_input.combineIsPressedDown)
        {
            InventoryObjectUI invObj = SelectorsManager.InventoryElementsUi.GetCurrentSelected();
            AudioService.PlaySound("UI_Inventory_Browse");
            // The selected UI entry travels in the bundle, and the combine state reads it as its
            // first item.
            ParentStateMachineMb.SetCurrentState(InventoryStateMachine.COMBINE_STATE, DataBundle.Create().PutObject(invObj));
        }
    }

    public override void PerformExit()
    {
        base.PerformExit();
        SetActionButtonsVisibleStatus(false);
        _focusedInteractiveElement = null;
    }

    /// <summary>
    /// The use button shows only when a target was recorded. Its label joins the localized "Usar"
    /// and "con" keys, the item name, and the part of the target id before the first '@'. Example:
    /// a target id of "Door@2" uses the localized value for "Door".
    /// </summary>
    private void SetActionButtonsVisibleStatus(bool status)
    {
        if (_focusedInteractiveElement == null)
        {
            _useAction.SetActive(false);
        }
        else
        {
            _useAction.SetActive(status);

            if (status)
            {
                string[] id = _focusedInteractiveElement.id.Split(new char[] { '@' });
                string label = $"{LocalizationManager.GetLocalizedValue("Usar")} <color=green>{LocalizationManager.GetLocalizedValue(InventoryManager.GetItemNameFromObjectId(_currentFocused))}</color> {LocalizationManager.GetLocalizedValue("con")} {LocalizationManager.GetLocalizedValue(id[0])}";
                _useAction.transform.Find("Label").GetComponent<TMP_Text>().text = label;
            }
        }

        CurrentInventory inventory = InventoryManager.GetCurrentInventory();

        // Combining needs at least two entries, so the button is hidden when there is one item or
        // none.
        if (inventory != null && inventory.current_objects.Count > 1)
        {
            _combineAction.SetActive(status);
        }
        else
        {
            _combineAction.SetActive(false);
        }
    }

    /// <summary>
    /// Custom behaviours get the first chance and can handle the item even without a target; when
    /// they report the item as handled, the default path is skipped.
    /// </summary>
    private void TryToUseObject(string objId)
	{
        CustomInventoryBehaviours customBehaviours = SelectorsManager.customInventoryBehaviours;

        if (customBehaviours && customBehaviours.ExecuteCustomBehaviourForInventoryItem(objId, _focusedInteractiveElement)) return;

        if (_focusedInteractiveElement == null) return;

		// On success the inventory closes and play returns to exploring; on refusal the denied
		// sound plays and the inventory stays open.
		if (_focusedInteractiveElement.ObjectUsedWithElement(objId))
		{
            AudioService.PlaySound("UI_Inventory_Browse");
			( (InventoryStateMachine)_parent).GoToExploreState();
            AudioService.PlaySound("MUS_InventoryClose");
        } else {
            AudioService.PlaySound("SFX_access_denied");
        }
	}
}
