using UnityEngine;

namespace Game.Combat.Common.Scripts.TriggerDelegation
{
    /// <summary>
    /// Forwards this object's 2D trigger callbacks to a delegate, together with the transform that
    /// should be reported as the trigger source.
    /// </summary>
    public class TriggerEmitter : MonoBehaviour
    {
        /// <summary>
        /// Assigns the game object's delegate.
        /// </summary>
        public ITriggerDelegate triggerDelegate;

        /// <summary>
        /// Give to the delegate the ability to know where the trigger occurred.
        /// If it is not given, it uses the transform from the game object where this is attached to.
        /// </summary>
        public Transform emitter;

        /// <summary>
        /// Transform from the game object where this is attached to.
        /// </summary>
        private Transform _tr;

        private void Awake()
        {
            _tr = transform;
        }

        /// <summary>
        /// Unity's null check, so a destroyed emitter also falls back to this transform.
        /// </summary>
        private Transform Emitter => !emitter ? _tr : emitter;

        public void OnTriggerEnter2D(Collider2D other)
        {
            triggerDelegate?.OnDelegatedTriggerEnter2D(other, Emitter);
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            triggerDelegate?.OnDelegatedTriggerStay2D(other, Emitter);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            triggerDelegate?.OnDelegatedTriggerExit2D(other, Emitter);
        }
    }
}
