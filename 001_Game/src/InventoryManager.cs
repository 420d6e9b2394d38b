/*
 * Static inventory service that loads an item catalog and combination recipes from JSON resources
 * and edits the player's inventory stored in GeneralSettings.currentGameStatus.playerInventory.
 * Adding and removing look up entries by exact id. Adds show a localized notification with the
 * item's outlined sprite and play a sound, and removals drop emptied entries. Lookup helpers read
 * either the player's inventory (amounts, availability, emptiness) or the static catalog (names,
 * info text, sprites from three Resources folders). CombineObjects ties these together.
 * LoadInventoryInfoFromProfile must run before any catalog or recipe lookup.
 */
using Game.Notifications;
using Services.Audio;
using System.Collections.Generic;
using UnityEngine;

public static class InventoryManager
{
    #region AUDIO
    public const string AUDIO_EVENT_ITEM_ADDED = "UI_inventory_newItem";
    public const string AUDIO_EVENT_ITEM_USED = "UI_inventory_useItem";
    public const string AUDIO_EVENT_ITEM_COMBINED = "SFX_access_granted";
    public const string AUDIO_EVENT_ITEM_COMBINED_ERROR = "SFX_access_denied";
    #endregion

    /// <summary>
    /// Item catalog read from the "inventory" resource; name, info text and sprite lookups search
    /// it by id.
    /// </summary>
    static myInventory inv_texts = new myInventory();
    /// <summary>
    /// Recipes read from the "recipes" resource; CombineObjects searches them in order.
    /// </summary>
    static RecipesJson recipes_object = new RecipesJson();

    public static void LoadInventoryInfoFromProfile()
    {
        // Replaces both static objects wholesale. If a resource is missing or is not a TextAsset,
        // the as-cast gives null and reading .text throws.
        inv_texts = JsonUtility.FromJson<myInventory>((Resources.Load("inventory") as TextAsset).text);
        recipes_object = JsonUtility.FromJson<RecipesJson>((Resources.Load("recipes") as TextAsset).text);
    }

    /// <summary>
    /// Works on the inventory object held in the game status, so changes apply in place; the final
    /// assignment stores the same reference back.
    /// </summary>
    public static void AddItemInventory(string id, int amount)
    {
        CurrentInventory current_inventory = GeneralSettings.currentGameStatus.playerInventory;
        currentInvObject new_object_of_inv = new currentInvObject();
        new_object_of_inv.amount = amount;
        new_object_of_inv.id = id;
        bool is_already_in_inventory = false;
        // If the id occurs more than once, the last matching entry is the one updated.
        int index_of_already_existing = 0;

        //First, we check if the id already exists in the inventory
        for (int i = 0; i < current_inventory.current_objects.Count; i++)
        {
            if (current_inventory.current_objects[i].id == id)
            {
                //We check the object id in the static list, to be sure about the right id (with upper case letters or not)
                for (int j = 0; j < inv_texts.object_inventory.Count; j++)
                {
                    if (id == inv_texts.object_inventory[j].id)
                    {
                        new_object_of_inv.id = inv_texts.object_inventory[j].id;
                    }
                }
                is_already_in_inventory = true;
                index_of_already_existing = i;
            }
        }

        //If the item exists, we add the new amount by assembling with the one already we had in the inventory, if it does not just add a new item.
        if (is_already_in_inventory)
        {
            // Example: holding 2 and adding 3 leaves 5. The notification shows the item's catalog
            // name, localized.
            current_inventory.current_objects[index_of_already_existing].amount += amount;
            LocalizationVariables lv = new LocalizationVariables { variableName = "$item", variableValue = LocalizationManager.GetLocalizedValue(GetItemNameFromObjectId(current_inventory.current_objects[index_of_already_existing].id)) };
            List<LocalizationVariables> lvs_textToMessage = new List<LocalizationVariables>();
            lvs_textToMessage.Add(lv);
            string text_notification = LocalizationManager.GetLocalizedValue("$item ha sido añadido a tu inventario", lvs_textToMessage);
            Sprite tinyObjectSprite = GetInventorySpriteOutlined(current_inventory.current_objects[index_of_already_existing].id);
            NotificationsManager.instance.LaunchMinorNotification(text_notification, tinyObjectSprite);
            AudioService.PlaySound(AUDIO_EVENT_ITEM_ADDED);
        }
        else
        {
            // A new id is added only if the catalog has it; an unknown id adds nothing and shows
            // no notification.
            for (int i = 0; i < inv_texts.object_inventory.Count; i++)
            {
                if (id == inv_texts.object_inventory[i].id)
                {
                    currentInvObject new_item_to_inv = new currentInvObject();
                    new_item_to_inv.id = inv_texts.object_inventory[i].id;
                    new_object_of_inv.id = inv_texts.object_inventory[i].id;
                    new_item_to_inv.amount = amount;
                    current_inventory.current_objects.Add(new_item_to_inv);
                    LocalizationVariables lv = new LocalizationVariables { variableName = "$item", variableValue = LocalizationManager.GetLocalizedValue(GetItemNameFromObjectId(new_object_of_inv.id)) };
                    List<LocalizationVariables> lvs_textToMessage = new List<LocalizationVariables>();
                    lvs_textToMessage.Add(lv);
                    string text_notification1 = LocalizationManager.GetLocalizedValue("$item ha sido añadido a tu inventario", lvs_textToMessage);
                    Sprite tinyObjectSprite = GetInventorySpriteOutlined(new_object_of_inv.id);
                    NotificationsManager.instance.LaunchMinorNotification(text_notification1, tinyObjectSprite);
                    AudioService.PlaySound(AUDIO_EVENT_ITEM_ADDED);
                }
            }
        }
        GeneralSettings.currentGameStatus.playerInventory = current_inventory;

    }

    /// <summary>
    /// Removes only when some entry with this id holds at least amount; otherwise it logs a warning
    /// and changes nothing.
    /// </summary>
    public static void RemoveItemInventory(string id, int amount)
    {
        CurrentInventory current_inventory = GeneralSettings.currentGameStatus.playerInventory;
        currentInvObject new_object_of_inv = new currentInvObject();
        new_object_of_inv.amount = amount;
        new_object_of_inv.id = id;
        bool is_already_in_inventory = false;
        int index_of_already_existing = 0;

        //First, we check if the id already exists in the inventory
        for (int i = 0; i < current_inventory.current_objects.Count; i++)
        {
            if (current_inventory.current_objects[i].id == id)
            {
                //We check if there is enough amount of this object to remove
                is_already_in_inventory = CheckAvailabilityInCurrentInventory(new_object_of_inv.id, amount);
                if (is_already_in_inventory)
                {
                    new_object_of_inv.id = current_inventory.current_objects[i].id;
                }
                index_of_already_existing = i;
            }
        }

        //If the item exists, we REMOVE the new amount, if there is no item or it not enough we just don't remove anything
        if (is_already_in_inventory)
        {
            current_inventory.current_objects[index_of_already_existing].amount -= amount;
            // Example: holding 3 and removing 3 gives 0, so the entry is removed and the used-item
            // sound plays. The "gun" entry is kept with amount 0 instead.
            if (current_inventory.current_objects[index_of_already_existing].amount <= 0)
            {
                current_inventory.current_objects[index_of_already_existing].amount = 0;

                if (current_inventory.current_objects[index_of_already_existing].id != "gun")
                {
                    current_inventory.current_objects.Remove(current_inventory.current_objects[index_of_already_existing]);
                    AudioService.PlaySound(AUDIO_EVENT_ITEM_USED);
                }

            }
        }
        else
        {
            Debug.LogWarning("There is no '" + id + "' in the inventory. Be sure about what are you doing.");
        }
        GeneralSettings.currentGameStatus.playerInventory = current_inventory;
    }
    /// <summary>
    /// True when any entry with this id has at least ammount units; a null list gives false.
    /// Example: holding 2 and asking for 3 gives false.
    /// </summary>
    public static bool CheckAvailabilityInCurrentInventory(string id, int ammount)
    {
        CurrentInventory current_inventory = GeneralSettings.currentGameStatus.playerInventory;

        if (current_inventory.current_objects != null)
        {
            for (int i = 0; i < current_inventory.current_objects.Count; i++)
            {
                if (current_inventory.current_objects[i].id == id && current_inventory.current_objects[i].amount >= ammount)
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the amount of the first entry with this id that holds at least 1. Returns 0 when no
    /// entry does, or when the inventory or its list is null.
    /// </summary>
    public static int CheckItemAmount(string id)
    {
        CurrentInventory current_inventory = GeneralSettings.currentGameStatus.playerInventory;
        if (current_inventory != null)
        {
            if (current_inventory.current_objects != null)
            {
                for (int i = 0; i < current_inventory.current_objects.Count; i++)
                {
                    if (current_inventory.current_objects[i].id == id && current_inventory.current_objects[i].amount >= 1)
                    {
                        return current_inventory.current_objects[i].amount;
                    }
                }
                return 0;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }

    }

    /// <summary>
    /// Checks the static catalog, not the player's inventory, so it tells whether the id is a known
    /// item.
    /// </summary>
    public static bool CheckItemExistence(string id)
    {
        CurrentInventory current_inventory = GeneralSettings.currentGameStatus.playerInventory;
        for (int i = 0; i < inv_texts.object_inventory.Count; i++)
        {
            if (inv_texts.object_inventory[i].id == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the catalog info text for the id, or an empty string after logging an error.
    /// </summary>
    public static string GetInventoryObjectInfo(string object_id)
    {
        for (int i = 0; i < inv_texts.object_inventory.Count; i++)
        {
            if (inv_texts.object_inventory[i].id == object_id)
            {
                return inv_texts.object_inventory[i].info;
            }
        }
        Debug.LogError("No ID '" + object_id + "' in json list");
        return "";
    }

    /// <summary>
    /// Finds the catalog entry, then the sprite named exactly like its id in the ItemsOutline
    /// resources folder, loading that folder on each call. Returns null, with an error log, when
    /// either is missing. The Normal and Framed variants below do the same with their own folders.
    /// </summary>
    public static Sprite GetInventorySpriteOutlined(string object_id)
    {
        for (int i = 0; i < inv_texts.object_inventory.Count; i++)
        {
            if (inv_texts.object_inventory[i].id == object_id)
            {
                Sprite[] sprites = Resources.LoadAll<Sprite>("ItemsOutline");
                for (int j = 0; j < sprites.Length; j++)
                {
                    if (inv_texts.object_inventory[i].id == sprites[j].name)
                    {
                        return sprites[j];
                    }
                }
            }
        }
        Debug.LogError("No SPRITE '" + object_id + "' in json list");
        return null;
    }

    public static Sprite GetInventorySpriteNormal(string object_id)
    {
        for (int i = 0; i < inv_texts.object_inventory.Count; i++)
        {
            if (inv_texts.object_inventory[i].id == object_id)
            {
                Sprite[] sprites = Resources.LoadAll<Sprite>("ItemsNormal");
                for (int j = 0; j < sprites.Length; j++)
                {
                    if (inv_texts.object_inventory[i].id == sprites[j].name)
                    {
                        return sprites[j];
                    }
                }
            }
        }
        Debug.LogError("No SPRITE '" + object_id + "' in json list");
        return null;
    }

    public static Sprite GetInventorySpriteFramed(string object_id)
    {
        for (int i = 0; i < inv_texts.object_inventory.Count; i++)
        {
            if (inv_texts.object_inventory[i].id == object_id)
            {
                Sprite[] sprites = Resources.LoadAll<Sprite>("ItemsFrame");
                for (int j = 0; j < sprites.Length; j++)
                {
                    if (inv_texts.object_inventory[i].id == sprites[j].name)
                    {
                        return sprites[j];
                    }
                }
            }
        }
        Debug.LogError("No SPRITE '" + object_id + "' in json list");
        return null;
    }

    /// <summary>
    /// Returns null when no game status exists yet, so callers must check for it.
    /// </summary>
    public static CurrentInventory GetCurrentInventory()
    {

        if (GeneralSettings.currentGameStatus != null)
        {
            return GeneralSettings.currentGameStatus.playerInventory;
        }

        return null;
    }

    /// <summary>
    /// A recipe matches when both ids appear in it, in either slot. Each id is counted at most
    /// once per recipe. Equal ids never combine. Returns "none" on failure.
    /// </summary>
    public static string CombineObjects(string id_ob1, string id_ob2)
    {
        // The counters are reset for every recipe, so only the recipe being tested counts.
        // Example: a recipe with ob1 "a" and ob2 "b" matches CombineObjects("b", "a"), since each
        // id may sit in either slot.
        int catch_all_flags = 0;
        bool ob1_catched = false;
        bool ob2_catched = false;

        for (int i = 0; i < recipes_object.recipes.Length; i++)
        {
            catch_all_flags = 0;
            ob1_catched = false;
            ob2_catched = false;
            if (id_ob1 != id_ob2)
            {
                if (recipes_object.recipes[i].id_ob1 == id_ob1 || recipes_object.recipes[i].id_ob2 == id_ob1)
                {
                    if (!ob1_catched)
                    {
                        catch_all_flags++;
                        ob1_catched = true;
                    }
                }
                if (recipes_object.recipes[i].id_ob1 == id_ob2 || recipes_object.recipes[i].id_ob2 == id_ob2)
                {
                    if (!ob2_catched)
                    {
                        catch_all_flags++;
                        ob2_catched = true;
                    }
                }
                // The first matching recipe wins. One unit of each ingredient goes through
                // RemoveItemInventory, then result_amount of the result is added with its
                // notification, and the combine sound plays.
                if (catch_all_flags == 2)
                {
                    RemoveItemInventory(id_ob1, 1);
                    RemoveItemInventory(id_ob2, 1);
                    AddItemInventory(recipes_object.recipes[i].id_ob_result, recipes_object.recipes[i].result_amount);
                    AudioService.PlaySound(AUDIO_EVENT_ITEM_COMBINED);
                    return recipes_object.recipes[i].id_ob_result;
                }
            }

        }
        // Reached when the ids are equal or no recipe holds both.
        AudioService.PlaySound(AUDIO_EVENT_ITEM_COMBINED_ERROR);
        return "none";
    }

    /// <summary>
    /// Returns the catalog name, which AddItemInventory passes to localization, or "error" for an
    /// unknown id.
    /// </summary>
    public static string GetItemNameFromObjectId(string id)
    {
        for (int i = 0; i < inv_texts.object_inventory.Count; i++)
        {
            if (inv_texts.object_inventory[i].id == id)
            {
                return inv_texts.object_inventory[i].name;
            }
        }
        return "error";
    }
    /// <summary>
    /// True when the player's list has no entries. Entries with amount 0, such as a kept "gun",
    /// still count.
    /// </summary>
    public static bool CheckEmptyInventory()
    {
        CurrentInventory current_inventory = GeneralSettings.currentGameStatus.playerInventory;
        return current_inventory.current_objects.Count <= 0;
    }
}
