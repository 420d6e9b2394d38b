/*
 * On Awake, finds the child named "Poison" with an object pool, and places that pool's next object
 * at a requested position with no rotation.
 */
using EZObjectPools;
using UnityEngine;

namespace Assets.Game.Combat.EffectPuddle.Poison
{
    public class EffectsPuddlePool : MonoBehaviour
    {
        private EZObjectPool _poisonPool;

        private void Awake()
        {
            _poisonPool = transform.Find("Poison").GetComponent<EZObjectPool>();
        }

        public void SpawnPoisonAt(Vector3 position)
        {
            _poisonPool.TryGetNextObject(position, Quaternion.identity);
        }
    }
}
