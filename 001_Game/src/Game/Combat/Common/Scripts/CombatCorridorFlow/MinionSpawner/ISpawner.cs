namespace Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner
{
    using global::NonPlayableCharacters;

    /// <summary>
    /// What a spawn strategy draws from: the enemy definitions, the spawn points and the spawning.
    /// </summary>
    public interface ISpawner
    {
        EnemyDefinition[] EnemyDefinitions { get; }

        MinionSpawnPoint[] MinionSpawnPoints { get; }

        NpcFSM SpawnNextEnemy(EnemyDefinition enemyDefinition, MinionSpawnPoint spawnPoint);

        UnityEngine.Transform transform { get; }
    }
}
