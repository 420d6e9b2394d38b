/*
 * Adds amount of the item object_id to the player's inventory each time the effect launches; the
 * ExecuteEffect override only defers to the base.
 */
using UnityEngine;
using Game.Player;

public class EffectAddObjectToInventory : Effect
{
    public int amount;
    public string object_id;
    

    public override void LaunchEffect()
    {
        InventoryManager.AddItemInventory(object_id, amount);
    }
    public override void ExecuteEffect()
    {
        base.ExecuteEffect();
    }

}
