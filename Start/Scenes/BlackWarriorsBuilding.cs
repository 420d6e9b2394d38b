using EZObjectPools;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using NonPlayableCharacters.BW_Bully;
using Start.Prefabs;
using UnityEngine;
using static Start.Scenes.Logo;
using Moment = Game.Combat.Common.Scripts.CombatCorridorFlow.SpawnDefinition.SpawnMoment;

namespace Start.Scenes
{
    /// <summary>
    /// The Black Warriors' building, a combat corridor: as the player steps in, a combat wave
    /// brings five bullies, each through another entrance (immediate, walking in from the front,
    /// from the top, jumping from behind, running in from the left). They fight from the slots
    /// of the player's battle circle, taking turns on its two attack points; a masked bully
    /// waits on the right and charges with a punch.
    /// </summary>
    public static class BlackWarriorsBuilding
    {
        public static void Register()
        {
            EngineLoop.AddScene("BlackWarriorsBuilding", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-6f, 0f));
                Arena.Build(-20f, 20f, -6f, 6f);
                CombatPools.Build(Bully.Prefab(BW_BullyFSM.Type.Bald, true));
                CombatHud.Build();
                Spawner.Stage();
                Enemy.Place(Bully.Build(Vector3.zero, BW_BullyFSM.Type.Black), new Vector3(12f, 0f));
                Flow(GameObject.Find("EnemyPools/BW_BullyCircle").GetComponent<EZObjectPool>());
            });
        }

        static void Flow(EZObjectPool bullies)
        {
            bullies.PoolSize = 5;
            var flow = Corridor.Build();
            var fight = Corridor.Block<TriggerCorridorBlock>(flow, "Hall", new Vector2(-20f, 6f), new Vector2(20f, -6f));
            Corridor.Trigger(fight, new Vector3(-6f, 0f), new Vector2(2f, 12f));
            var wave = Corridor.Fight(fight, "Bullies");
            Entrance(wave, bullies, "ImmediateSpawn", new Vector3(4f, 0f));
            Entrance(wave, bullies, "WalkingFromFront", new Vector3(0f, -6f));
            Entrance(wave, bullies, "EntranceFromTop", new Vector3(2f, 2f));
            Entrance(wave, bullies, "EntranceJumpFromBehind", new Vector3(-2f, 4f));
            Entrance(wave, bullies, "EntranceRunning", new Vector3(-18f, -1f));
            flow.AddComponent<CombatCorridorFlow>();
        }

        /// <summary>A bully of the wave that comes in through the entrance, where it stands.</summary>
        static void Entrance(Assets.Game.Combat.Common.Scripts.CombatCorridorFlow.CombatWave wave, EZObjectPool pool, string entrance, Vector3 position)
        {
            var bully = Corridor.Enemy(wave, pool, position, Moment.WHEN_FIGHT_STARTS);
            bully.spawnStrategy = SpawnDefinition.SpawnStrategy.CUSTOM;
            bully.spawningState = entrance;
        }
    }
}
