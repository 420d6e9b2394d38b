/*
 * Acts as the shared attack-id source for every Spikes component beneath it. It hands itself to
 * each spike once, then regenerates the id every second, so contacts within the same second share
 * one id.
 */
using Game.Combat.Common;
using UnityEngine;

namespace Game.NonPlayableCharacters.VikingBoss.Spikes
{
    public class SpikesHandler : MonoBehaviour, Spikes.IAttackIdProvider
    {
        public string AttackId { get; private set; }

        private Spikes[] _spikes;

        private void Awake()
        {
            _spikes = GetComponentsInChildren<Spikes>();
            foreach (var spike in _spikes)
                spike.SetAttackProvider(this);

            // Unity resolves the method by this string, so renaming UpdateAttackId silently stops
            // the refresh.
            InvokeRepeating("UpdateAttackId", 0, 1f);
        }
        private void UpdateAttackId()
        {
            AttackId = AttackRegistry.GenerateAttackId("SPIKES");
        }
    }
}
