/*
 * Turns a BoxCollider2D on the same object into an attack area. CheckOverlappingWithEnemy asks
 * HitBox for hurt boxes that overlap it and maps each raycast hit to its HitReceiver.
 * HitWithOverlappingEnemies builds one HitDescriptor from the public tuning fields and sends it to
 * every receiver found. CheckOverlapWithWall tests the same box against the wall and scenario
 * layers. Awake must run before any check, because every check reads the cached collider.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Combat.Common.Scripts
{
    public class HitBoxComponent : MonoBehaviour
    {
        public int damage = 2;
        public Vector2 attackForce = new Vector2(0.5f, 0.5f);
        public float hitPauseTime;
        public bool isStrong;
        public bool isGore;
        /// <summary>
        /// Copied into CollisionOptions.maxYDifference for each enemy check.
        /// </summary>
        public float maxYHitDifference = 1;

        private BoxCollider2D _hitBox;

        private void Awake()
        {
            _hitBox = GetComponent<BoxCollider2D>();
        }

        /// <summary>
        /// Results go into the caller's hits buffer, so only the first numHits entries are read,
        /// and the buffer's length caps how many enemies can be found. With no overlap it yields a
        /// single null rather than nothing.
        /// </summary>
        public IEnumerable<HitReceiver> CheckOverlappingWithEnemy(
            Selector attackerSelector,
            RaycastHit2D[] hits,
            Team team = Team.Enemy)
        {
            var options = CollisionOptions.Default;
            options.maxYDifference = maxYHitDifference;
            options.attackerTeam = team;
            var numHits = HitBox.OverlappingHurtBoxesFor(
                _hitBox,
                attackerSelector,
                hits,
                options);
            if (numHits == 0)
            {
                yield return null;
            }

            for (int i = 0; i < numHits; i++)
            {
                yield return hits[i].collider.GetComponent<HitReceiver>();
            }
        }

        public bool CheckOverlapWithWall(Collider2D[] wallHits)
        {
            // The query is centred on the transform position plus the collider offset, with zero
            // rotation and the collider's unscaled size.
            Vector2 offset = _hitBox.offset;
            var numHit = Physics2D.OverlapBoxNonAlloc(
                _hitBox.transform.position + new Vector3(
                    offset.x,
                    offset.y),
                _hitBox.size,
                0,
                wallHits,
                CombatLayers.WALL_PLUS_SCENARIO_MASK);
            return numHit > 0;
        }

        public int HitWithOverlappingEnemies(
            string id,
            Selector attackerSelector,
            RaycastHit2D[] hits,
            Team team = Team.Enemy)
        {
            IEnumerable<HitReceiver> highestEnumerable = CheckOverlappingWithEnemy(attackerSelector, hits, team);
            var descriptor = new HitDescriptor(
                id,
                damage,
                attackerSelector.FacingDir,
                isStrong,
                isGore,
                attackerSelector.Position,
                attackerSelector.Transform,
                attackForce)
            {
                hitPauseTime = hitPauseTime
            };
            int numHits = 0;
            foreach (var receiver in highestEnumerable)
            {
                // The Unity truthiness check drops the null yielded on no overlap and any collider
                // without a HitReceiver. Only hits that report success are counted.
                if (receiver && receiver.Hit(descriptor).success) numHits++;
            }
            return numHits;
        }
    }
}
