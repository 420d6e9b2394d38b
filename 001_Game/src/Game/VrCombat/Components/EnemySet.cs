/*
 * At Awake, collects the EnemySequence of each direct child into a SpawnSequences array, indexed
 * by child order and sized by child count. It can also deactivate all children.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using UnityEngine;
using Game.VrCombat.Scripts.Components;

namespace Game.VrCombat.Components
{
    public class EnemySet : MonoBehaviour
    {
        public SpawnSequences spawnSequences;

        private void Awake()
        {
            var tr = transform;
            var childCount = tr.childCount;

            spawnSequences = new SpawnSequences(childCount);

            for (var i = 0; i < childCount; i++)
            {
                var child = tr.GetChild(i);
                child.GetComponentsInChildren<EnemyDefinition>(true);

                var enemySequence = child.GetComponent<Game.VrCombat.Scripts.Components.EnemySequence>();
                // Init is called here so definitions are loaded even if the child's own Awake has
                // not run yet. A later Init returns early. Every child must carry an
                // EnemySequence.
                enemySequence.Init();

                spawnSequences.Add(i, enemySequence);
            }
        }

        /// <summary>
        /// Equals the child count taken at Awake.
        /// </summary>
        public int Length => spawnSequences.sequences.Length;

        public void DisableEnemies()
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fixed-size holder. Add writes by index, so the index must be below capacity, and a repeated
    /// index overwrites the earlier entry.
    /// </summary>
    public class SpawnSequences
    {
        public readonly Game.VrCombat.Scripts.Components.EnemySequence[] sequences;

        public SpawnSequences(int capacity)
        {
            sequences = new Game.VrCombat.Scripts.Components.EnemySequence[capacity];
        }

        public void Add(int index, Game.VrCombat.Scripts.Components.EnemySequence sequence)
        {
            sequences[index] = sequence;
        }
    }
}
