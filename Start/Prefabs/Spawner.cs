using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner;
using Game.NonPlayableCharacters.Spawning;
using Game.Scripts.PathFinding;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The game's minion spawner as a combat scene holds one: an EnemyDefinition for each enemy,
    /// spawning from its own pool under "EnemyPools" with the entrance of the spawn point it is
    /// given, and a spawn point for each entrance around the player's start: walking in from the
    /// front, from the top, jumping from behind, and running in from the left edge.
    /// </summary>
    public static class Spawner
    {
        public static MinionSpawner Build(int maxMinions, bool startAutomatically, params GameObject[] prefabs)
        {
            Stage();
            return Minions(maxMinions, startAutomatically, prefabs);
        }

        /// <summary>The spawner alone, for a scene that stages its fight itself (the tavern, within its walls).</summary>
        public static MinionSpawner Minions(int maxMinions, bool startAutomatically, params GameObject[] prefabs)
        {
            var pools = GameObject.Find("EnemyPools") ?? new GameObject("EnemyPools");
            var go = new GameObject("MinionSpawner");
            var spawner = go.AddComponent<MinionSpawner>();
            spawner.maxMinions = maxMinions;
            spawner.timeToSpawnAEnemy = 2;
            spawner.startAutomatically = startAutomatically;
            spawner.slowMotionTime = 0f;
            foreach (var prefab in prefabs)
            {
                var definition = Child(go, prefab.name).AddComponent<EnemyDefinition>();
                definition.spawnStrategy = SpawnDefinition.SpawnStrategy.CUSTOM;
                definition.pool = CombatPools.Pool(pools, prefab.name, prefab, 2);
            }
            Point(go, SpawningState.StatesEnum.WalkingFromFront, new Vector3(0f, -5f), new Vector3(0f, -2f));
            Point(go, SpawningState.StatesEnum.EntranceFromTop, new Vector3(3f, 1f));
            Point(go, SpawningState.StatesEnum.EntranceJumpFromBehind, new Vector3(-1f, 3f));
            Point(go, SpawningState.StatesEnum.EntranceRunning, new Vector3(-9f, -1f));
            return spawner;
        }

        /// <summary>
        /// What the enemies need of a combat scene, as a combat corridor sets it: the walkable grid
        /// over the whole arena (where the entrances run and walk in), the camera's combat size,
        /// scenery at its sides, the poison puddles' and the ninjaka's knives' pools.
        /// </summary>
        public static void Stage()
        {
            GameObject.Find("Pathfinding").GetComponent<NavigationGraph>().SetDimensions(new Vector2(40f, 12f));
            GameObject.Find("CameraGroup").GetComponentInChildren<Camera>().orthographicSize = 11.25f;
            // Scenery at the arena's sides: what flies along the ground (the grabber's arm) stops
            // there.
            Bosses.BossArena.Scenery(20.5f);
            BlackWarriors.PoisonPuddles();
            IronPinUps.Knives();
        }

        /// <summary>A spawn point facing the middle of the scene, with the place its entrance leads to.</summary>
        static void Point(GameObject spawner, SpawningState.StatesEnum entrance, Vector3 position, Vector3 to = default)
        {
            var point = Child(spawner, entrance.ToString()).AddComponent<MinionSpawnPoint>();
            point.spawnMode = entrance;
            point.transform.position = position;
            point.transform.localScale = new Vector3(position.x > 0f ? -1f : 1f, 1f, 1f);
            point.vector3Value = to;
        }
    }
}
