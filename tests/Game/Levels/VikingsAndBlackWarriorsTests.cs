/*
 * Walks the Vikings and Black Warriors corridors block by block. Each test reads the current block
 * and wave names of the CombatCorridorFlow, kills enemies in rounds with KillTheEnemies, and moves
 * the player onto named pointer objects with StepOn until the block changes or the next scene
 * loads. Every kill loop has a bound, so a wave that keeps spawning fails the assertion after the
 * loop instead of hanging. Two tests jump straight to block 2 with SetCurrentBlock, and one of
 * them reloads the scene to check where play restarts.
 */
using System.Linq;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Scenario.UberCity.BlackWarriorsCombat.EndPart;
using Game.Scenario.UberCity.Vikings.Combat.Scripts;
using NonPlayableCharacters;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Levels
{
    /// <summary>The Vikings' and the Black Warriors' levels: their corridors' own waves, and each finish loading the next scene.</summary>
    public class VikingsAndBlackWarriorsTests
    {
        /// <summary>
        /// The flow is looked up on every read, so it follows the new flow after a scene reload.
        /// </summary>
        static CombatCorridorFlow Flow => Object.FindObjectOfType<CombatCorridorFlow>();

        /// <summary>Kills each enemy of the player's fighting now, as the game's huge damage does.</summary>
        static int KillTheEnemies(float wait = 2f)
        {
            var killed = 0;
            foreach (var enemy in Object.FindObjectsOfType<NpcFSM>())
            {
                // Enemies that are still spawning or are in the Handled state are skipped. The
                // count is of hits sent to fighting enemies, not of confirmed kills, since the
                // hit's result is ignored.
                if (enemy.IsDead() || !enemy.CombatFsm.Selector.IsEnemyOfThePlayer || enemy.CombatFsm.currentStateName == "Handled" || enemy.CombatFsm.currentStateName == "Spawning") continue;
                enemy.CombatFsm.Selector.HitReceiver.Hit(HitDescriptor.HugeDamage(AttackRegistry.GenerateAttackId("Test"), 1, Player.transform));
                killed++;
            }
            // A single wait after all the hits, so deaths and the next wave's arrivals happen
            // before the caller looks.
            EngineLoop.Seconds(wait);
            return killed;
        }

        /// <summary>Puts the player on the named pointer, as walking onto it does.</summary>
        static void StepOn(string pointer)
        {
            // This is a teleport, not a walk. The half second lets the pointer's trigger notice
            // the player standing on it.
            Player.transform.position = GameObject.Find(pointer).transform.position;
            EngineLoop.Seconds(0.5f);
        }

        [Fact]
        public void TheVikingsShipSailsAndTheStreetEndsInTheTavern()
        {
            VikingsCombatFinished.ResetCheckpointStatus();
            Open("UberCityVikings");
            EngineLoop.Seconds(6f);
            Assert.Equal("Port", Flow.CurrentBlock.name);
            // The port wave has exactly two fighting enemies. The 4 s wait covers their deaths and
            // the block's reaction.
            Assert.Equal(2, KillTheEnemies(4f));
            StepOn("EnterDrakkarPoint");
            Assert.Equal("Ship", Flow.CurrentBlock.name);
            EngineLoop.Seconds(8f);
            Assert.Equal("CombatInDrakkar", Flow.CurrentBlock.CurrentWave.name);
            // At most eight rounds of 3 s each. The loop stops as soon as the wave is no longer
            // CombatInDrakkar, which the next line expects to be AfterCombat.
            for (int i = 0; i < 8 && Flow.CurrentBlock.CurrentWave.name == "CombatInDrakkar"; i++)
            {
                KillTheEnemies(3f);
            }
            Assert.Equal("AfterCombat", Flow.CurrentBlock.CurrentWave.name);
            EngineLoop.Seconds(6f);
            StepOn("ExitShipPointer");
            EngineLoop.Seconds(3f);
            Assert.Equal("TavernStreet", Flow.CurrentBlock.name);
            // Rast lands on the shore, which the sailing and the landing brought on screen.
            Assert.Equal(new Vector3(10f, 0f), Player.transform.position);
            StepOn("ExitLevelPointer");
            EngineLoop.Seconds(3f);
            Assert.Equal("UberCityTabern", SceneManager.GetActiveScene().name);
            Assert.Equal(new Vector3(-8f, 0f), Player.transform.position);
            NoErrors();
        }

        [Fact]
        public void TheBlackWarriorsEntranceEndsAtTheBridgeAndLoadsTheBuilding()
        {
            BW_Combat_Scene_Finished.ResetCheckpointStatus();
            Open("BlackWarriorsEntrance");
            EngineLoop.Seconds(3f);
            // At most 12 rounds of 2 s for the entrance. Then a 10 s pause before the stairs get
            // at most 6 rounds of their own.
            for (int i = 0; i < 12 && Flow.CurrentBlock.name == "Entrance"; i++)
            {
                KillTheEnemies(2f);
            }
            Assert.Equal("Stairs", Flow.CurrentBlock.name);
            EngineLoop.Seconds(10f);
            for (int i = 0; i < 6 && Flow.CurrentBlock.name == "Stairs"; i++)
            {
                KillTheEnemies(2f);
            }
            Assert.Equal("Bridge", Flow.CurrentBlock.name);
            // The end part's cinematic, then 50N1's jump and the minions' run in.
            EngineLoop.Seconds(15f);
            Assert.Contains(Object.FindObjectsOfType<global::Game.Combat.DialogBox.Scripts.InGameDialogBox>(true), box => box.text.text == "I'll keep them busy. Go on!");
            StepOn("BridgeEnd");
            EngineLoop.Seconds(3f);
            Assert.Equal("BlackWarriorsBuilding", SceneManager.GetActiveScene().name);
            NoErrors();
        }

        [Fact]
        public void TheBridgesEndPartRunsBothSidesInThenEachDeathBringsAnotherOfItsSideFromThePools()
        {
            BW_Combat_Scene_Finished.ResetCheckpointStatus();
            Open("BlackWarriorsEntrance");
            EngineLoop.Seconds(1f);
            // Jumps straight to block index 2. The loop then waits up to 120 frames for that
            // block's EndPart wave to begin.
            Flow.SetCurrentBlock(2);
            for (int i = 0; i < 120 && Flow.CurrentBlock.CurrentWave.name != "EndPart"; i++) EngineLoop.Frame();
            var part = Object.FindObjectOfType<BW_Combat_EndPartCinematic>();
            var enemies = part.transform.Find("Npcs").GetComponentsInChildren<NpcFSM>(true);
            var allies = part.transform.Find("Allies").GetComponentsInChildren<NpcFSM>(true);
            // Unlike the clip helper in the scenery tests, this reads the clip from the NPC's own
            // selector animator.
            string Clip(NpcFSM npc) => npc.CombatFsm.Selector.SpriteAnimator.currentAnimation.name;
            EngineLoop.Seconds(1f);
            // Timeline from the EndPart start: at 1 s the enemies run in while the allies are
            // still inactive. At 2.5 s the allies run. At 5 s the cinematic's Animator is off, the
            // wave is LastWave and everyone is in Combat.
            Assert.All(enemies, enemy => Assert.Equal("Run", Clip(enemy)));
            Assert.All(allies, ally => Assert.False(ally.RootTr.gameObject.activeSelf));
            EngineLoop.Seconds(1.5f);
            Assert.All(allies, ally => Assert.Equal("Run", Clip(ally)));
            EngineLoop.Seconds(2.5f);
            Assert.False(part.GetComponent<Animator>().enabled);
            Assert.Equal("LastWave", Flow.CurrentBlock.CurrentWave.name);
            Assert.All(enemies.Concat(allies), npc => Assert.Equal("Combat", npc.currentStateName));

            // Only the living NPCs under EnemyPools whose root's parent name starts with EndPart
            // are counted, filtered by the team of their hit receiver.
            NpcFSM[] Pooled(Team team) => GameObject.Find("EnemyPools").GetComponentsInChildren<NpcFSM>()
                .Where(npc => npc.RootTr.parent.name.StartsWith("EndPart") && npc.CombatFsm.Selector.HitReceiver.team == team && !npc.IsDead()).ToArray();
            // One enemy and one ally are killed in turn. Two seconds later their team's pool holds
            // one more living member, and every member fights for that same team on both the
            // receiver and the selector.
            foreach (var (npc, team) in new[] { (enemies[0], Team.Enemy), (allies[0], Team.Player) })
            {
                int before = Pooled(team).Length;
                npc.CombatFsm.Selector.HitReceiver.Hit(HitDescriptor.HugeDamage(AttackRegistry.GenerateAttackId("Test"), 1, Player.transform));
                EngineLoop.Seconds(2f);
                Assert.Equal(before + 1, Pooled(team).Length);
                Assert.All(Pooled(team), comer => Assert.Equal(team, comer.CombatFsm.Selector.combatTeam));
            }
            NoErrors();
        }

        [Fact]
        public void ReloadedAfterTheTavernStreetCheckpointTheVikingsStartThereWithTheScenarioWhereTheShipLeftIt()
        {
            VikingsCombatFinished.ResetCheckpointStatus();
            Open("UberCityVikings");
            EngineLoop.Seconds(1f);
            // Setting block 2 and then reloading the same scene must bring play back on
            // TavernStreet, with the player at the same (10, 0) as after the full voyage.
            Flow.SetCurrentBlock(2);
            SceneManager.LoadScene("UberCityVikings");
            EngineLoop.Seconds(1f);
            Assert.Equal("TavernStreet", Flow.CurrentBlock.name);
            Assert.Equal(new Vector3(10f, 0f), Player.transform.position);
            // Sailing, then landing, moved the scenario 1.8 times the ship block's width to the left.
            Assert.Equal(-72f, GameObject.Find("Scenario").transform.position.x, 1);
            // Reset again, so the checkpoint set here does not carry into a later test.
            VikingsCombatFinished.ResetCheckpointStatus();
            NoErrors();
        }
    }
}
