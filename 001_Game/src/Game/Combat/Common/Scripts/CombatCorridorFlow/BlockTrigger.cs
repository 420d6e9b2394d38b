/*
 * Forwards 2D trigger entries on this object's box collider to the TriggerCorridorBlock it was
 * configured with.
 */
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class BlockTrigger : MonoBehaviour, IConfigurable<TriggerCorridorBlock>
    {
        private TriggerCorridorBlock _parentBlock;
        
        public void Configure(TriggerCorridorBlock dependency)
        {
            _parentBlock = dependency;
        }

        private void OnTriggerEnter2D(Collider2D trigger)
        {
            // The implicit bool test skips the call while no block has been configured.
            if (_parentBlock) _parentBlock.OnTriggerEntered(trigger);
        }
    }
}
