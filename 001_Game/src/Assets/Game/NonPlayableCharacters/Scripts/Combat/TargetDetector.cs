/*
 * Reports when one chosen combat target's hurt box enters or leaves a 2D trigger area. Awake makes
 * sure a trigger collider exists, and ConfigureTarget stores the Selector to match. The Unity
 * trigger callbacks then update isNearby and raise onNearbyChanged with the pair (false, true) on
 * enter and (true, false) on exit. ConfigureTarget should run before contacts matter, because
 * every check compares against the stored selector.
 */
using Game.Combat;
using Game.Combat.Common;
using UnityEngine;

namespace Assets.Game.NonPlayableCharacters.Scripts.Combat
{
    public class TargetDetector : MonoBehaviour
    {
        public bool isNearby = false;
        Selector _targetSelector;
        
        public System.Action<bool, bool> onNearbyChanged;
        
        void Awake()
        {
            // A Collider2D that is already attached is kept as it is. Only when none exists is a
            // horizontal trigger capsule added.
            if(GetComponent<Collider2D>()) return;
            
            var capsule = gameObject.AddComponent<CapsuleCollider2D>();
            capsule.isTrigger = true;
            capsule.direction = CapsuleDirection2D.Horizontal;
            // The capsule is 25 units wide and 20 tall in local space, wider than it is tall to
            // match its horizontal direction.
            capsule.size = new Vector2(25, 20);

            GetComponent<Collider2D>().isTrigger = true;
        }

        public void ConfigureTarget(Selector targetSelector)
        {
            _targetSelector = targetSelector;
        }
        
        void OnTriggerEnter2D(Collider2D trigger)
        {
            if (IsTarget(trigger))
            {
                isNearby = true;
                onNearbyChanged?.Invoke(false, true);
            }
        }
        
        void OnTriggerStay2D(Collider2D trigger)
        {
            if(IsTarget(trigger))
            {
                // Each physics step that the target stays inside sets the flag again, but it
                // raises no event.
                isNearby = true;
            }
        }
        
        void OnTriggerExit2D(Collider2D trigger)
        {
            if(IsTarget(trigger))
            {
                isNearby = false;
                onNearbyChanged?.Invoke(true, false);
            }
        }
        
        bool IsTarget(Component trigger)
        {
            // Colliders that are not on the hurt-box layer are rejected before any component
            // lookup is made.
            if (trigger.gameObject.layer != CombatLayers.HURT_BOX_MASK_INDEX) return false;
            
            var receiver = trigger.gameObject.GetComponent<HitReceiver>();
            // A missing HitReceiver converts to false, so only a receiver whose Selector equals
            // the configured one counts.
            return receiver && receiver.Selector == _targetSelector;
        }
    }
}
