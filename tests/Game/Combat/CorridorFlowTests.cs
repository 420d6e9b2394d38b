/*
 * Plays the dump site's corridor from its start and walks it through its blocks and waves.
 * OpenDumpSite resets the static checkpoint status, opens the scene, waits for combat and steps
 * the player in until the corridor flow reads Combating. KillTheEnemies then ends each wave at
 * once, and its return value gives the wave's size. The test samples the next enemy mid-entrance,
 * and it finally checks that the flow has moved on to the boss block without any level-finished
 * event.
 */
using System.Collections.Generic;
using Game.Combat;
using Game.Combat.Common;
using Game.Scenario.BakersFarm.DumpSite.Scripts;
using NonPlayableCharacters;
using Outriders.Events;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The dump site's corridor: its blocks and waves (its checkpoint: DumpSiteLevelTests; its end, after the Gemeliers: GemeliersBossTests).</summary>
    public class CorridorFlowTests
    {
        /// <summary>
        /// Reads the current state name from the corridor flow's state machine component.
        /// </summary>
        static string Flow => GameObject.Find("CombatCorridorFlow").GetComponent<global::ElreZo.StateMachine.StateMachineMB>().currentStateName;

        static void OpenDumpSite()
        {
            DumpSiteCombatFinished.ResetCheckpointStatus();
            Open("DumpSite");
            EngineLoop.Seconds(4f);
            Assert.Equal("Combat", Player.currentStateName);
            // From x = -1.5, holding D for 0.3 s carries the player into the corridor's trigger
            // area.
            Player.transform.position = new Vector3(-1.5f, 0f);
            Hold(KeyCode.D, 0.3f);
            Assert.Equal("Combating", Flow);
        }

        /// <summary>Kills each enemy fighting now, as the game's huge damage does.</summary>
        static int KillTheEnemies(float wait = 2f)
        {
            // Dead enemies are skipped, so the count covers live ones only. Each hit gets a newly
            // generated attack id.
            var killed = 0;
            foreach (var enemy in Object.FindObjectsOfType<NpcFSM>())
            {
                if (enemy.IsDead()) continue;
                enemy.CombatFsm.Selector.HitReceiver.Hit(HitDescriptor.HugeDamage(AttackRegistry.GenerateAttackId("Test"), 1, Player.transform));
                killed++;
            }
            EngineLoop.Seconds(wait);
            return killed;
        }

        [Fact]
        public void TheWavesComeOneAfterAnotherAndTheGemeliersBlockComesNext()
        {
            OpenDumpSite();
            var events = new List<string>();
            EventQueue.instance.AddListener("Combat_Level_Finished", e => events.Add(e.key));
            EngineLoop.Seconds(1f);
            // The first wave holds one enemy, and clearing it removes the gate.
            Assert.Equal(1, KillTheEnemies());
            Assert.False(GameObject.Find("Gate"));
            // Waiting only 0.1 s after the second kill catches the next enemy still entering. It
            // is Spawning near x = 6 above y = 4 and drops below y = 0 once the entrance ends.
            Assert.Equal(1, KillTheEnemies(0.1f));
            var last = System.Array.Find(Object.FindObjectsOfType<NpcFSM>(), enemy => !enemy.IsDead());
            Assert.Equal("Spawning", last.CombatFsm.currentStateName);
            Assert.Equal(6f, last.CombatFsm.Selector.Position.x, 1);
            Assert.True(last.CombatFsm.Selector.Position.y > 4f);
            while (last.CombatFsm.currentStateName == "Spawning") EngineLoop.Frame();
            Assert.True(last.CombatFsm.Selector.Position.y < 0f);
            Assert.Equal(1, KillTheEnemies());
            Assert.Single(Object.FindObjectsOfType<global::Game.Combat.DialogBox.Scripts.InGameDialogBox>(true), box => box.text.text == "The last ones, and we're out of here.");
            // No enemy is left, yet no Combat_Level_Finished event has been raised, and the
            // current block is Boss.
            Assert.Equal(0, KillTheEnemies());
            Assert.Empty(events);
            Assert.Equal("Boss", GameObject.Find("CombatCorridorFlow").GetComponent<global::Game.Combat.Common.Scripts.CombatCorridorFlow.CombatCorridorFlow>().CurrentBlock.name);
            NoErrors();
        }
    }
}
