/*
 * Inventory behaviour for the item inv_labyrinth_map. In the active scene named Labyrinth it plays
 * browse and close sounds around opening the map through LabyrinthSystem and reports the item as
 * handled. In any other scene it returns false and does nothing.
 */
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using ScrapRiders.GameGUI.Inventory;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.Inventory
{
    public class MapItemCustomBehaviour : MonoBehaviour, ICustomInventoryItemBehaviour
    {
        public LabyrinthSystem _labyrinthSystem;
        public string itemId => "inv_labyrinth_map";
        public bool ExecuteCustomBehaviour(InteractiveElement focusedInteractiveElement)
        {
            if(SceneManager.GetActiveScene().name != "Labyrinth") return false;
            
            Services.Audio.AudioService.PlaySound("UI_Inventory_Browse");
            _labyrinthSystem.OnOpenMap();
            Services.Audio.AudioService.PlaySound("MUS_InventoryClose");
            return true; 
        }
    }
}
