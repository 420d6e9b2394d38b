/*
 * Groups the spawn definitions under its "Enemies" child and fires its own hook at its spawn
 * moment. Each entry point sets the spawned flag before calling its hook, so the hook does not run
 * again while the flag stays set.
 */
using System.Linq;
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public abstract class SpawnPoint : SpawnDefinition
    {
        public SpawnDefinition[] enemies;

        /// <summary>
        /// True when no grouped definition is undefeated, including when the group is empty.
        /// </summary>
        public override bool IsDefeated => enemies.Count(enemy => !enemy.IsDefeated) == 0;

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
            // Rebuilt on reset and on validation from the direct children of "Enemies" that carry
            // a SpawnDefinition; other children are skipped.
            enemies = transform.Find(CorridorBlock.ENEMIES_NAME).Cast<Transform>().Select(child => child.GetComponent<SpawnDefinition>()).Where(spawnDefinition => spawnDefinition).ToArray();
        }

        /// <summary>
        /// Does nothing, so the point's object stays as it is when asked to toggle.
        /// </summary>
        public override void ToggleGameObject(bool status)
        {
        }

        public override void Prepare()
        {
            if (_spawned || !ShouldBePrepared())
            {
                return;
            }
            
            _spawned = true;
            OnBePrepared();
        }

        public override void StartFight()
        {
            if (_spawned || !ShouldStartWithFight())
            {
                return;
            }

            _spawned = true;
            OnStartFight();
        }

        public override void SpawnDuringFight(int defeatedCount)
        {
            if (_spawned || !ShouldBeStartedDuringFight(defeatedCount))
            {
                return;
            }

            _spawned = true;
            OnSpawnDuringFight(defeatedCount);
        }

        protected abstract void OnStartFight();
        protected abstract void OnBePrepared();
        protected abstract void OnSpawnDuringFight(int defeatedCount);
    }
}
