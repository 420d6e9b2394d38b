/*
 * Each spike wires every collider under its "Colliders" child to report triggers back to it. While
 * a hurt-box object stays inside one of those colliders, the spike checks vertical alignment
 * between that collider and the target. If they line up, it hits the target with the attack id
 * supplied by its provider. Only the stay callback acts; enter and exit do nothing.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts.TriggerDelegation;
using Game.Common;
using UnityEngine;


namespace Game.NonPlayableCharacters.VikingBoss.Spikes
{
    public class Spikes : MonoBehaviour, ITriggerDelegate
    {
        public interface IAttackIdProvider
        {
            string AttackId { get; }
        }

        private Transform _tr;
        private IAttackIdProvider _attackIdProvider;

        private void Awake()
        {
            // Cached so each trigger-stay call avoids looking up the transform again.
            _tr = transform;
            
            // Requires a direct child named "Colliders", and each of its children must carry a
            // TriggerEmitter; otherwise the assignment in the loop throws.
            var colliders = transform.Find("Colliders");

            for (int i = colliders.childCount - 1; i >= 0; --i)
                colliders.GetChild(i).GetComponent<TriggerEmitter>().triggerDelegate = this;
        }

        public void SetAttackProvider(IAttackIdProvider provider)
        {
            _attackIdProvider = provider;
        }

        public void OnDelegatedTriggerEnter2D(Collider2D other, Transform emitter)
        {

        }

        public void OnDelegatedTriggerStay2D(Collider2D other, Transform emitter)
        {
            // Objects on any layer other than the hurt-box layer are ignored, so GetComponent
            // below runs only on hurt boxes.
            if (other.gameObject.layer != CombatLayers.HURT_BOX_MASK_INDEX)
                return;
            
            var hitReceiver = other.GetComponent<HitReceiver>();
            var dir = Facing.GetDirOf(_tr);

            // Alignment is measured from the emitting collider, not the spike root, with a
            // tolerance of 3 units.
            if (!emitter.AreYAligned(hitReceiver.Selector.Transform, allowedOffset: 3f))
                return;
            
            // The provider must be set before the first contact. The Vector2 scales with dir, so
            // dir -1 gives (-0.4, 0.2).
            hitReceiver.Hit(new HitDescriptor(_attackIdProvider.AttackId, 3, dir, true, true, _tr, new(0.4f * dir, 0.2f), type: HitDescriptor.Type.MELEE)
            {
                hitPauseTime = 0.2f
            });
        }

        public void OnDelegatedTriggerExit2D(Collider2D other, Transform emitter)
        {

        }
    }
}
