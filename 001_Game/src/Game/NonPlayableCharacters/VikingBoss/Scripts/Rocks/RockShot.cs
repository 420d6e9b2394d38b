/*
 * Spawns a line of rocks from a start point toward a target. Spawn computes every position at once
 * and queues a DOTween sequence that takes one rock from the attached pool every 0.15 seconds.
 * Each rock is unparented, turned to face the shot direction and renamed with one attack id shared
 * by the whole shot.
 */
using Game.Common;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Extensions;
using UnityEngine;
using DG.Tweening;

namespace Game.NonPlayableCharacters.VikingBoss.Scripts.Rocks
{
    public class RockShot : MonoBehaviour
    {
        private Vector3 _startPoint;
        private Vector3 _destinationPoint;
        private bool _active;
        
        private EZObjectPools.EZObjectPool _rockPools;
        private Vector3[] _spawnPoints;
        private int _numRocksNeeded;

        private void Awake()
        {
            _rockPools = GetComponent<EZObjectPools.EZObjectPool>();
        }

        private void OnDestroy()
        {
            _rockPools.DeletePool();
        }

        public void Spawn(Vector3 startPoint, Vector3 destinationPoint)
        {
            _active = true;
            _startPoint = startPoint;
            _destinationPoint = destinationPoint;
            CalculatePoints();
        }

        private void CalculatePoints()
        {
            int shootingDirX = Facing.GetRelativeFacingDir(_destinationPoint, _startPoint);
            
            Sequence sequence = DOTween.Sequence();
            int numRock = 0;
            int rocksFacingDir = Facing.GetRelativeFacingDir(_destinationPoint, _startPoint);
            Vector3 pointToShoot = _startPoint;
            // The destination is clamped to the scene limits around the start point.
            Game.Combat.Common.Bounds bounds = SceneLimits.Get(_startPoint, _startPoint);
            Vector3 destinationPoint = new Vector3(Mathf.Clamp(_destinationPoint.x, bounds.left, bounds.right),
                Mathf.Clamp(_destinationPoint.y, bounds.bottom, bounds.top));
            
            float rocksWidth = 6f;
            // Rock count is the number of rock-width steps to the destination plus one, capped by
            // the pool size. Example: start x 0, target x 24, shooting right gives distance 30 and
            // at most 6 rocks; the loop stops once the next step would land within 0.1 of x 24,
            // leaving rocks at 0, 6, 12 and 18.
            float distance = Mathf.Abs(destinationPoint.x - _startPoint.x + rocksWidth * shootingDirX);
            float numRocks = Mathf.Min(Mathf.Ceil(distance / rocksWidth) + 1, _rockPools.PoolSize);
            
            float distanceY = destinationPoint.y - _startPoint.y;
            float yStep = distanceY / numRocks;

            string attackId = AttackRegistry.GenerateAttackId("VIKING_BOSS_ROCK");
            while (Mathf.Abs(destinationPoint.x - (pointToShoot.x + rocksWidth * shootingDirX)) > 0.1f &&
                   numRock < numRocks)
            {
                // Copied so that each callback captures its own position instead of the loop
                // variable, which keeps changing.
                Vector3 point = pointToShoot;
                sequence.AppendCallback(() =>
                    {
                        // When the pool has no free object, that rock is skipped and the sequence
                        // carries on.
                        if (!_rockPools.TryGetNextObject(point, Quaternion.identity, out GameObject gameObject))
                        {
                            return;
                        }
                        gameObject.transform.SetParent(null);
                        gameObject.transform.ToDirection(rocksFacingDir);
                        gameObject.name = attackId;
                    })
                    .AppendInterval(0.15f);
                numRock++;
                pointToShoot += new Vector3(rocksWidth * shootingDirX, yStep);
            }
        }
    }
}
