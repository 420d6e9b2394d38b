/*
 * Spawns every enemy of this spawn point at the start of a fight, on preparation and after each
 * defeat. Each enemy enters at a point on the upper edge of the LeftLimit–RightLimit span and
 * walks to where it was placed. A DOTween sequence staggers the enemies by
 * delayBetweenEnemySpawning seconds.
 */
using DG.Tweening;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using UnityEngine;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.Alley
{
    public class AlleySpawnPoint : SpawnPoint
    {
        /// <summary>
        /// At zero or below, every enemy's callback is appended back to back with no interval.
        /// </summary>
        public float delayBetweenEnemySpawning;
        private Transform _leftMostPoint;
        private Transform _rightMostPoint;
        
        private void Awake()
        {
            _leftMostPoint = transform.Find("LeftLimit");
            _rightMostPoint = transform.Find("RightLimit");
        }
        
        protected override void OnStartFight()
        {
            SpawnEnemies();
        }

        protected override void OnBePrepared()
        {
            SpawnEnemies();
        }

        /// <summary>
        /// The defeated count is ignored: the whole list spawns again.
        /// </summary>
        protected override void OnSpawnDuringFight(int defeatedCount)
        {
            SpawnEnemies();
        }
        
        private void SpawnEnemies()
        {
            var sequence = DOTween.Sequence();

            foreach (var enemy in enemies)
            {
                sequence.AppendCallback(() =>
                {
                    // Throws InvalidCastException if an entry in enemies is not an
                    // EnemyDefinition.
                    var enemyDefinition = (EnemyDefinition)enemy;
                    var currentPos = enemy.transform.position;
                    // The limit positions are read when the callback runs, so limits that move
                    // during the stagger affect later enemies.
                    var leftLimit = _leftMostPoint.position;
                    var rightLimit = _rightMostPoint.position;

                    // Enemies appear at a point clamped between the limits on x and at the higher
                    // limit on y, and walk from there to their own position.
                    var x = Mathf.Clamp(currentPos.x, leftLimit.x, rightLimit.x);
                    // Example: left (0, 2), right (10, 5) and an enemy at (12, −3) give an entry
                    // point of (10, 5), and the enemy walks to (12, −3).
                    var y = Mathf.Max(leftLimit.y, rightLimit.y);

                    var toPoint = new Vector3(x, y);
                    
                    enemyDefinition.SpawnWithState("WalkingFromFront", toPoint, currentPos);
                });
                
                if (delayBetweenEnemySpawning > 0)
                    sequence.AppendInterval(delayBetweenEnemySpawning);
            }
        }
    }
}
