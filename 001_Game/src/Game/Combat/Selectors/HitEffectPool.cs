using EZObjectPools;
using Game.Common.Helpers;
using UnityEngine;

namespace Game.Combat.Selectors
{
    /// <summary>
    /// Spawns a hit effect from one of its child pools at random, facing the hit's direction and
    /// sorted as an object standing at the given ground height.
    /// </summary>
    public class HitEffectPool : MonoBehaviour
    {
        private EZObjectPool[] _pools;

        private void Awake()
        {
            _pools = GetComponentsInChildren<EZObjectPool>();
        }

        /// <summary>
        /// Returns null when the chosen pool is exhausted.
        /// </summary>
        public GameObject SpawnRandomAt(Vector3 position, float height, int facingDir)
        {
            _pools[Random.Range(0, _pools.Length)].TryGetNextObject(position, Quaternion.identity, out var effect);
            if (!effect) return null;

            var scale = effect.transform.localScale;
            scale.x = Mathf.Abs(scale.x) * Mathf.Sign(facingDir);
            effect.transform.localScale = scale;
            foreach (var spriteRenderer in effect.GetComponentsInChildren<SpriteRenderer>())
            {
                spriteRenderer.sortingOrder = ZSorting.GetSortingOrderForPosition(height);
            }

            return effect;
        }
    }
}
