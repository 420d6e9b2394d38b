namespace Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner
{
    using global::NonPlayableCharacters;

    /// <summary>
    /// When and how a minion spawner brings in enemies, and what it does as they die.
    /// </summary>
    public interface IStrategy
    {
        void Update();

        NpcFSM SpawnRandom(MinionSpawnPoint spawnPoint = null);

        void OnEnemyDead(NpcFSM npcFsm);

        void ImmediateFinish();
    }
}
