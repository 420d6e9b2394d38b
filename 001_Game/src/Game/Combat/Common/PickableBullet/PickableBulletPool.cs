/*
 * Places a pickable bullet, taken from the EZObjectPool on the child "Bullets", at a given
 * position with no rotation.
 */
using EZObjectPools;
using UnityEngine;

namespace Game.Combat.Common.PickableBullet
{
    public class PickableBulletPool : MonoBehaviour
    {
        private EZObjectPool _pickableBulletPool;

        private void Awake()
        {
            _pickableBulletPool = transform.Find("Bullets").GetComponent<EZObjectPool>();
        }

        public void SpawnBulletAt(Vector3 position)
        {
            // The result of TryGetNextObject is ignored, so callers can't tell whether a bullet
            // was placed.
            _pickableBulletPool.TryGetNextObject(position, Quaternion.identity);
        }
    }
}
