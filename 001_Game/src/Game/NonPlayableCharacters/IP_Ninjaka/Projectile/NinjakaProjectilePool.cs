/*
 * Takes knives from an EZObjectPool found among the children and fires each one from the spawn
 * point toward its destination.
 */
using EZObjectPools;
using Game.Combat;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.NonPlayableCharacters.IP_Ninjaka.Projectile
{
    public class NinjakaProjectilePool : MonoBehaviour
    {
        private EZObjectPool pool;

        // Unity events
        private void Awake()
        {
            pool = GetComponentInChildren<EZObjectPool>();
        }

        //*************************** Public interface

        public void SpawnAt(Vector3 spawnPos, Vector3 destination, Vector3 shooterPosition, string attackId, int damage, Team team = Team.None)
        {
            pool.TryGetNextObject(spawnPos, Quaternion.identity, out var obj);
            
            // When the pool has no object to give, the throw is skipped silently.
            if (!obj) return;
            
            obj.GetComponent<NinjakaProjectile>().Shot(destination, shooterPosition, attackId, damage, team);
        }
    }
}
