// Stand-in for EZObjectPools' PooledObject: put on each instance of a pool, it gives the instance
// back when it is deactivated.
using UnityEngine;

namespace EZObjectPools
{
    /// <summary>Ties an instance to the pool that made it.</summary>
    public class PooledObject : MonoBehaviour
    {
        public EZObjectPool ParentPool;

        void OnDisable()
        {
            if (ParentPool != null && !gameObject.activeSelf) ParentPool.Return(gameObject);
        }
    }
}
