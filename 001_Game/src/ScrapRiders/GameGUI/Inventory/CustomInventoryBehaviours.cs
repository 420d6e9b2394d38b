/*
 * Sends an inventory item to a custom behaviour on this object or its children, and returns
 * whether one handled it.
 */
using System;
using UnityEngine;

namespace ScrapRiders.GameGUI.Inventory
{
    public class CustomInventoryBehaviours : MonoBehaviour
    {
        private ICustomInventoryItemBehaviour[] _behaviours;

        private void Awake()
        {
            _behaviours = GetComponentsInChildren<ICustomInventoryItemBehaviour>();
        }

        public bool ExecuteCustomBehaviourForInventoryItem(string inventoryItemId, InteractiveElement focusedInteractiveElement)
        {
            // The first behaviour in hierarchy order with a matching itemId is used; if none
            // matches, Array.Find gives null and the method returns false.
            var customBehaviour =
                Array.Find(_behaviours, (ICustomInventoryItemBehaviour behaviour) => behaviour.itemId == inventoryItemId);

            if (customBehaviour == null)
            {
                return false;
            }

            return customBehaviour.ExecuteCustomBehaviour(focusedInteractiveElement);
        }
    }
}
