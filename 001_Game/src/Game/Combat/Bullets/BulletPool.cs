/*
 * Spawns a bullet from one of its child pools, picked at random, mirrors it and sets its damage
 * and direction. The bullet stays idle until the caller calls Shot.
 */
using EZObjectPools;
using UnityEngine;

namespace Game.Combat.Bullets {
    public class BulletPool : MonoBehaviour {
        private EZObjectPool[] pools;

        private void Awake() {
            pools = GetComponentsInChildren<EZObjectPool>();
        }

        public Bullet SpawnRandomAt(Vector3 position, int facingDir, int damage = 1) {
            // Pools are gathered once in Awake; the pick is uniform over them.
            pools[Random.Range(0, pools.Length)].TryGetNextObject(position, Quaternion.identity, out var go);
            // Returns null when the chosen pool has no free object; the other pools are not tried.
            if (!go) {
                return null;
            }

            var scale = go.transform.localScale;
            scale.x = Mathf.Abs(scale.x) * Mathf.Sign(facingDir);
            go.transform.localScale = scale;

            var bullet = go.GetComponent<Bullet>();
            bullet.damage = damage;
            bullet.facingDir = facingDir;
            return bullet;
        }
    }
}
