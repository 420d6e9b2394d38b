using System.Linq;
using Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner;
using NonPlayableCharacters;
using NonPlayableCharacters.BW_Bully;
using Start.Prefabs;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The enemies against the player, from the same builders as the scenes: entrances, seeking, slots, attacks, hits, throws and deaths.</summary>
    public class EnemyTests
    {
        static MinionSpawner _spawner;

        /// <summary>Spawns the spawner's first enemy with the entrance (a spawn point's, or in place).</summary>
        static NpcFSM Spawn(string entrance, GameObject prefab)
        {
            Begin(() => _spawner = Spawner.Build(1, false, prefab), -6f);
            var point = _spawner.MinionSpawnPoints.FirstOrDefault(p => p.spawnState == entrance);
            return point ? _spawner.SpawnNextEnemy(_spawner.EnemyDefinitions[0], point)
                : _spawner.EnemyDefinitions[0].SpawnWithState(entrance, new Vector3(0f, 0f));
        }

        [Theory]
        [InlineData("ImmediateSpawn")]
        [InlineData("WalkingFromFront")]
        [InlineData("EntranceFromTop")]
        [InlineData("EntranceJumpFromBehind")]
        [InlineData("EntranceRunning")]
        public void EachEntranceBringsTheEnemyIntoTheFight(string entrance)
        {
            var enemy = Spawn(entrance, Bully.Prefab());
            Assert.Equal(entrance == "ImmediateSpawn" ? "SeekingTarget" : "Spawning", enemy.CombatFsm.currentStateName);
            EngineLoop.Seconds(3f);
            Assert.NotEqual("Spawning", enemy.CombatFsm.currentStateName);
            Assert.Equal(0f, enemy.CombatFsm.Selector.spriteTr.localPosition.y);
            Assert.True(enemy.CombatFsm.Selector.HitReceiver.IsEnabled);
            NoErrors();
        }

        [Fact]
        public void BulliesTakeSlotsInThePlayersCircleAndAHitOneAttacksAgain()
        {
            var bullies = new NpcFSM[3];
            Begin(() =>
            {
                for (int i = 0; i < 3; i++)
                    bullies[i] = Start.Prefabs.Enemy.Place(Bully.Build(Vector3.zero, BW_BullyFSM.Type.Bald, true), new Vector3(1.5f + 3f * i, 0f));
            });
            int hurt = 0, attacks = 0;
            bullies[0].CombatFsm.AddCallbackForStateStarted("Hurt", () => hurt++);
            bullies[0].CombatFsm.AddCallbackForStateStarted("StaticCombo", () => attacks++);
            GameStart.Tap(KeyCode.J);
            EngineLoop.Seconds(0.2f);
            Assert.Equal(1, hurt);
            Assert.Null(bullies[0].CombatFsm.attachedSlot);
            EngineLoop.Seconds(1f);
            var slots = bullies.Select(b => b.CombatFsm.attachedSlot).ToArray();
            Assert.Equal(3, slots.Where(slot => slot && slot.transform.parent.parent == Player.transform).Distinct().Count());
            EngineLoop.Seconds(6f);
            Assert.True(attacks > 0);
            NoErrors();
        }
    }
}
