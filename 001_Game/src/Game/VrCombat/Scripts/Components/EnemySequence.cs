/*
 * Lists the EnemyDefinition components under this object, including inactive ones, and answers
 * questions about them: whether all are defeated, how many have an instance, and which comes first
 * without one.
 */
using System.Linq;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using UnityEngine;

namespace Game.VrCombat.Scripts.Components
{
    public class EnemySequence : MonoBehaviour
    {
        public int maxConcurrentEnemies = 2;
        
        private EnemyDefinition[] _enemyDefinitions;

        private void Awake()
        {
            Init();
        }

        public void Init()
        {
            // Loads only once. An empty result is looked up again on the next Init.
            if (_enemyDefinitions is {Length: > 0})
                return;
            _enemyDefinitions = GetComponentsInChildren<EnemyDefinition>(true);
        }

        public int Length => _enemyDefinitions.Length;

        public EnemyDefinition At(int index) => _enemyDefinitions[index];

        /// <summary>
        /// True for an empty list, since All holds for no elements.
        /// </summary>
        public bool Completed => _enemyDefinitions.All(enemyDefinition => enemyDefinition.IsDefeated);

        public int SpawnedCount => _enemyDefinitions.Count(enemyDefinition => enemyDefinition.instance);

        /// <summary>
        /// Returns null when every definition already has an instance.
        /// </summary>
        public EnemyDefinition GetNext() =>
            _enemyDefinitions.FirstOrDefault(enemyDefinition => !enemyDefinition.instance);
    }
}
