using ScrapRiders.GameGUI.Inventory;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The exploration inventory: the "Inventory" canvas with its InventoryElementsUI and the
    /// children it and the inventory states find (ParentElementsUI with ObjectsGroup/ObjectDetail's
    /// Title and Description, its EventSystem, the Box/Content/InventoryObjects row, the Actions
    /// and the Contextual text), the item slot it instantiates, the blank item sprites, the
    /// CustomInventoryBehaviours object, and the player's InventoryStateMachine.
    /// </summary>
    public static class InventoryUI
    {
        static GameObject slot;

        public static InventoryElementsUI Build()
        {
            new GameObject("CustomInventoryBehaviours").AddComponent<CustomInventoryBehaviours>();
            var inventory = new GameObject("Inventory");
            inventory.AddComponent<Canvas>();
            var ui = Child(inventory, "InventoryElementsUI");
            var parent = Child(ui, "ParentElementsUI");
            var detail = Child(Child(parent, "ObjectsGroup"), "ObjectDetail");
            Child(detail, "Title").AddComponent<TextMeshProUGUI>();
            Child(detail, "Description").AddComponent<TextMeshProUGUI>();
            Child(parent, "EventSystem").AddComponent<EventSystem>().gameObject.AddComponent<StandaloneInputModule>();
            var row = Child(Child(Child(parent, "Box"), "Content"), "InventoryObjects");
            row.AddComponent<RectTransform>().sizeDelta = new Vector2(192f, 32f);
            row.AddComponent<HorizontalLayoutGroup>();
            var actions = Child(parent, "Actions");
            foreach (var name in new[] { "Normal_Use", "Normal_StartCombine", "Combine_Confirm", "Combine_Cancel" })
            {
                var action = Child(actions, name);
                action.AddComponent<Button>().navigation = new Navigation { mode = Navigation.Mode.None };
                Child(action, "Label").AddComponent<TextMeshProUGUI>();
                action.AddComponent<InventoryButtons>();
            }
            Child(Child(parent, "Contextual"), "Text").AddComponent<TextMeshProUGUI>();
            parent.SetActive(false);
            var elements = ui.AddComponent<InventoryElementsUI>();
            elements.parentElementsUI = parent;
            elements.inventoryObjects = row;
            elements.prefabOjectInventory = Slot();
            return elements;
        }

        /// <summary>The slot prefab: an image that the event system selects, with its amount; and a blank sprite of each item, by its id, in each of the three folders the slots read.</summary>
        static GameObject Slot()
        {
            if (slot != null) return slot;
            slot = new GameObject("InventoryObject");
            slot.AddComponent<RectTransform>().sizeDelta = new Vector2(32f, 32f);
            slot.AddComponent<Image>();
            slot.AddComponent<Button>().navigation = new Navigation { mode = Navigation.Mode.Horizontal };
            slot.AddComponent<InventoryObjectUI>();
            Child(slot, "Amount").AddComponent<TextMeshProUGUI>();
            EngineLoop.AddResource("Inventory/InventoryObject", slot);
            var items = JsonUtility.FromJson<myInventory>(Resources.Load<TextAsset>("inventory").text).object_inventory;
            foreach (var folder in new[] { "ItemsNormal", "ItemsOutline", "ItemsFrame" })
                foreach (var item in items)
                    EngineLoop.AddResource(folder + "/" + item.id, Resources.Load<Sprite>(folder + "/" + item.id));
            return slot;
        }

        /// <summary>The player's inventory machine, a state of its exploration machine: browsing and using, and combining.</summary>
        public static void States(GameObject explore)
        {
            var inventory = Child(explore, "InventoryStateMachine");
            var states = Child(inventory, "States");
            var normal = Child(states, InventoryStateMachine.NORMAL_STATE).AddComponent<InventoryNormalState>();
            Child(states, InventoryStateMachine.COMBINE_STATE).AddComponent<InventoryCombineState>();
            Gameplay.Nested<InventoryStateMachine>(inventory).initialState = normal;
        }
    }
}
