/*
 * Spawns projectiles from child EZObjectPools. Each call picks one pool at random, takes an object
 * at the position, sets damage and direction, and calls Shot to orient the sprite.
 */
using UnityEngine;
using EZObjectPools;

public class ProyectilePool : MonoBehaviour
{
    EZObjectPool[] pools;

    void Awake()
    {
        pools = GetComponentsInChildren<EZObjectPool>();
    }

    public Proyectile SpawnRandomAt(Vector3 position, int facingDir, int damage = 1)
    {
        GameObject obj;

        // Random.Range with ints excludes the upper bound, so the index runs from 0 to
        // pools.Length-1; only that one pool is asked.
        pools[Random.Range(0, pools.Length)].TryGetNextObject(position, Quaternion.identity, out obj);

        // An exhausted pool yields null, which callers must handle.
        if (!obj)
            return null;

        Proyectile proyectile = obj.GetComponent<Proyectile>();
        proyectile.damage = damage;
        proyectile.direction = facingDir;
        proyectile.Shot(position, facingDir);

        return proyectile;
    }
}
