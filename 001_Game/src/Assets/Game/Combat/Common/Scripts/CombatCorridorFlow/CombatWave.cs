/*
 * Drives the spawn definitions found among this wave's direct children. Start hides them, while
 * Prepare and StartWave pass through to each of them. Every update hands each one the current
 * defeated count so it can spawn more during the fight. The wave is complete once no spawn
 * definition reports itself as not defeated, which also holds when the list is null or empty. In
 * the editor, Reset and OnValidate rebuild both arrays from the hierarchy.
 */
using System.Linq;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using UnityEngine;

namespace Assets.Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public class CombatWave : CorridorWave
    {
        public EnemyDefinition[] enemies;
        public SpawnDefinition[] _spawnDefinitions;

        private void Start()
        {
            foreach (var spawnDefinition in _spawnDefinitions)
            {
                spawnDefinition.ToggleGameObject(status: false);
            }
        }

        private void Reset()
        {
            FillEnemyDefinitions();
        }

        private void OnValidate()
        {
            FillEnemyDefinitions();
        }

        private void FillEnemyDefinitions()
        {
            // Takes descendants at any depth, inactive ones included, unlike the spawn list, which
            // looks only at direct children.
            enemies = GetComponentsInChildren<EnemyDefinition>(true);

            // Direct children only; the Where drops children with no SpawnDefinition, because a
            // missing Unity component tests false.
            _spawnDefinitions = transform
                .Cast<Transform>()
                .Select(child => child.GetComponent<SpawnDefinition>())
                .Where(spawnDefinition => spawnDefinition)
                .ToArray();
        }

        /// <summary>
        /// Needs the wave to sit exactly two levels below the object carrying the CorridorBlock.
        /// </summary>
        public CorridorBlock ParentBlock => transform.parent.parent.GetComponent<CorridorBlock>();

        public override void Prepare()
        {
            foreach (var spawnDefinition in _spawnDefinitions)
            {
                spawnDefinition.Prepare();
            }
        }

        public override void StartWave()
        {
            foreach (var spawnDefinition in _spawnDefinitions)
            {
                spawnDefinition.StartFight();
            }
        }

        public override void PerformUpdate()
        {
            // Counted once per update, so every spawn definition compares against the same value.
            int defeatedEnemies = DefeatedEnemyCount;

            foreach (var spawnDefinition in _spawnDefinitions)
            {
                spawnDefinition.SpawnDuringFight(defeatedEnemies);
            }
        }

        public override bool IsCompleted()
        {
            return AllEnemiesAreDead();
        }

        public override void OnFinished() { }

        private bool AllEnemiesAreDead() => AliveEnemiesCount == 0;

        private int AliveEnemiesCount => _spawnDefinitions == null || _spawnDefinitions.Length == 0
            ? 0
            : _spawnDefinitions.Count(enemy => !enemy.IsDefeated);

        public int DefeatedEnemyCount => _spawnDefinitions == null || _spawnDefinitions.Length == 0
            ? 0
            : _spawnDefinitions.Count(enemy => enemy.IsDefeated);
    }
}
