using UnityEngine;

namespace Game.Combat.Common.Scripts.TriggerDelegation
{
    /// <summary>
    /// Receives the 2D trigger callbacks that a TriggerEmitter forwards, with the emitter's transform.
    /// </summary>
    public interface ITriggerDelegate
    {
        void OnDelegatedTriggerEnter2D(Collider2D other, Transform emitter);

        void OnDelegatedTriggerStay2D(Collider2D other, Transform emitter);

        void OnDelegatedTriggerExit2D(Collider2D other, Transform emitter);
    }
}
