using System;
using NonPlayableCharacters;
using UnityEngine;
using Xunit;
using static Tests.Game.Bosses.BossFight;

namespace Tests.Game.Bosses
{
    /// <summary>
    /// The minions the boss directors' spawners bring in from the pools: the Iron Pin-Ups boss's at
    /// half its life, the Black Warriors boss's and the Viking boss's as their fury rises; each
    /// boss's death finishes them.
    /// </summary>
    public class BossMinionsTests
    {
        /// <summary>The enemies fighting beside the boss, those of the given names first out of the pools.</summary>
        static NpcFSM[] Minions(NpcFSM boss, params NpcFSM[] besides) => Array.FindAll(UnityEngine.Object.FindObjectsOfType<NpcFSM>(),
            npc => npc != boss && Array.IndexOf(besides, npc) < 0 && npc.currentStateName == "Combat" && !npc.CombatFsm.Selector.Character.IsDead);

        /// <summary>Runs until two minions of the prefix have come in and fight, then until the boss's death finishes them.</summary>
        static void ComeInFightAndDieWithTheBoss(NpcFSM boss, string prefix, Func<bool> kill, params NpcFSM[] besides)
        {
            Assert.True(Until(() => Minions(boss, besides).Length == 2, 10f));
            var minions = Minions(boss, besides);
            Assert.All(minions, minion => Assert.StartsWith(prefix, minion.name));
            Assert.True(Until(() => Array.TrueForAll(minions, minion => minion.CombatFsm.currentStateName != "Spawning"), 5f));
            Assert.True(Until(kill, 5f));
            Assert.True(Until(() => Array.TrueForAll(minions, minion => minion.CombatFsm.Selector.Character.IsDead), 3f));
            NoErrors();
        }

        [Fact]
        public void TheIronPinUpsComeAtHalfTheBosssLife()
        {
            Begin("SubwayCombatBoss");
            var boss = Boss("IP_Boss");
            Assert.True(Until(() => boss.currentStateName == "Combat", 4f));
            Assert.True(Until(() => Hit(boss, 9).success, 3f));
            Assert.False(Until(() => Minions(boss).Length > 0, 3f));
            Assert.True(Until(() => Hit(boss, 1).success, 3f));
            ComeInFightAndDieWithTheBoss(boss, "IP_", () => Hit(boss, 10).success);
        }

        [Fact]
        public void TheBlackWarriorsComeAsTheBosssFuryRises()
        {
            Begin("BW_Boss");
            var boss = Boss("BW_Boss");
            Assert.True(Until(() => boss.currentStateName == "Combat", 2f));
            Assert.False(Until(() => Minions(boss).Length > 0, 3f));
            Assert.True(Until(() => Hit(boss, 12).success, 3f));
            ComeInFightAndDieWithTheBoss(boss, "BW_Bully", () => Hit(boss, 30).success);
        }

        [Fact]
        public void TheVikingsComeAsTheBosssFuryRises()
        {
            Begin("UberCityTabern");
            var boss = Boss("VikingBoss");
            Assert.True(Until(() => boss.currentStateName == "Combat" && SelectorsManager.Player.CombatFSM.currentStateName == "Melee", 12f));
            // The two guards the director brings in are there from the start.
            Assert.True(Until(() => Minions(boss).Length == 2, 2f));
            var guards = Minions(boss);
            Assert.False(Until(() => Minions(boss, guards).Length > 0, 3f));
            boss.CombatFsm.SetCurrentState("InGround");
            Assert.True(Hit(boss, 21).success);
            ComeInFightAndDieWithTheBoss(boss, "Viking_", () =>
            {
                boss.CombatFsm.SetCurrentState("InGround");
                return Hit(boss, 60).success;
            }, guards);
        }
    }
}
