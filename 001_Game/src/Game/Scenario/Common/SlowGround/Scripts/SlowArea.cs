/*
 * Halves movement for combat characters while their Feet collider is inside this trigger. Entering
 * applies a 0.5 movement modifier through the feet's combat selector, and leaving removes it.
 */
using Game.Scripts.Components;
using UnityEngine;

namespace Game.Scenario.Common.SlowGround.Scripts
{
    public class SlowArea : MonoBehaviour
    {

        private const float SPEED_MODIFIER = 0.5f;

        [Range(1,5)]
        public int horizontalBlocksCount = 1;
        
        private void OnTriggerEnter2D(Component hitCollider)
        {
            var feet = hitCollider.transform.GetComponent<Feet>();
            if (!feet) return;
            // Colliders without Feet are ignored, and a null combatSelector leaves movement
            // untouched.
            feet.combatSelector?.Modifiers.ModifyMovement(SPEED_MODIFIER);
        }
        
        private void OnTriggerExit2D(Component hitCollider)
        {
            var feet = hitCollider.transform.GetComponent<Feet>();
            if (!feet) return;
            feet.combatSelector?.Modifiers.RemoveMovementModifier();
        }
    }
}
