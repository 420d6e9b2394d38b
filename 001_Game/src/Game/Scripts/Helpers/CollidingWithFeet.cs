/*
 * A trigger relay for a 2D box collider. When a collider carrying a Feet component enters or
 * exits, it invokes the matching callback. It does so only if that Feet has a combat selector
 * reporting that it is not in the air.
 */
using System;
using Game.Scripts.Components;
using UnityEngine;

namespace Game.Scripts.Helpers
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class CollidingWithFeet : MonoBehaviour
    {
        public Action<Feet> onTriggerEnter;
        public Action<Feet> onTriggerExit;

        private void OnTriggerEnter2D(Collider2D hitCollider)
        {                        
            var feet = hitCollider.transform.GetComponent<Feet>();

            // Events from airborne or selector-less feet are dropped, so enter and exit calls need
            // not come in pairs.
            if (!feet || !InGround(feet))
            {
                return;
            }
            
            onTriggerEnter?.Invoke(feet);
        }

        private void OnTriggerExit2D(Collider2D hitCollider)
        {
            var feet = hitCollider.transform.GetComponent<Feet>();

            if (!feet || !InGround(feet))
            {
                return;
            }
            
            onTriggerExit?.Invoke(feet);
        }

        private static bool InGround(Feet feet)
        {
            if (feet.combatSelector == null)
            {
                return false;
            }
            
            return !feet.combatSelector.IsInAir;
        }
    }
}
