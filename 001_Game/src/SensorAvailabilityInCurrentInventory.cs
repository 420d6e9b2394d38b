/*
 * Checks every frame whether the current inventory holds amount of item, and inverts the answer
 * when isNegated is set.
 */
using UnityEngine;

public class SensorAvailabilityInCurrentInventory : Sensor
{
    public bool isNegated = false;
    public string item;
    public int amount;


    void Update()
    {
        
        if (!isNegated)
        {
            detected = InventoryManager.CheckAvailabilityInCurrentInventory(item, amount);
        }
        else
        {
            detected = !InventoryManager.CheckAvailabilityInCurrentInventory(item, amount);
        }
        
    }
}
