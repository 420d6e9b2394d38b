/*
 * Spawns background ships at a steady pace by reusing a fixed set of FlywingShip children. On each
 * scheduled tick it picks an inactive ship, places it at the "Start" marker with a random vertical
 * offset, gives it the "End" marker's x and activates it. The ship then moves and deactivates by
 * itself. No ships are created or destroyed here.
 */
using System.Linq;
using UnityEngine;

namespace Game.Scenario.UberCity.BlackWarriorsCombat.FlywingShiptsInBackground
{
    public class FlywingShipsInBackground : MonoBehaviour
    {
        private float _nextSpawnTime;
        private Vector3 _startPosition;
        private Vector3 _endPosition;
        public FlywingShip[] _flyingShips;

        private void Awake()
        {
            _startPosition = transform.Find("Start").position;
            _endPosition = transform.Find("End").position;
            var seed = new System.Random();
            _flyingShips = GetComponentsInChildren<FlywingShip>().OrderBy(x => seed.Next()).ToArray();

            ScheduleNextSpawnTime();
        }

        private void Update()
        {
            _nextSpawnTime -= Time.deltaTime;

            if (_nextSpawnTime > 0)
            {
                return;
            }

            SpawnShip();
            ScheduleNextSpawnTime();
        }

        private void SpawnShip(int attempt = 0)
        {
            FlywingShip ship;
            while (true)
            {
                // Up to four random picks (attempt 0 to 3) look for an inactive ship. If all four
                // land on active ships, this tick spawns nothing.
                if (attempt > 3)
                {
                    return;
                }

                ship = _flyingShips[Random.Range(0, _flyingShips.Length)];

                if (ship.gameObject.activeSelf)
                {
                    attempt++;
                }
                else
                {
                    break;
                }
            }

            ship.endPosition = _endPosition.x;
            var tr = ship.transform;
            tr.position = _startPosition;
            var localPosition = tr.localPosition;
            localPosition.y = Random.Range(-3f, 3f);
            tr.localPosition = localPosition;
            ship.gameObject.SetActive(true);
        }

        private void ScheduleNextSpawnTime()
        {
            // With integer arguments Random.Range excludes the maximum, so this always yields 1
            // second.
            _nextSpawnTime = Random.Range(1, 2);
        }
    }
}
