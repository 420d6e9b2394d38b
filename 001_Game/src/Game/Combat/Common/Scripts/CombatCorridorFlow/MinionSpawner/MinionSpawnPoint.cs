/*
 * Marks where a minion appears and which spawning state it enters. spawnState is the enum member's
 * name, and vector3Value is passed to the spawn call as an extra vector.
 */
using Game.NonPlayableCharacters.Spawning;
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner
{
    public class MinionSpawnPoint : MonoBehaviour
    {
        public SpawningState.StatesEnum spawnMode = SpawningState.StatesEnum.EntranceRunning;
        public string spawnState => spawnMode.ToString("g");

        public Vector3 position => transform.position;
        public Vector3 vector3Value;
    }
}
