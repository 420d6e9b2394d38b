/*
 * Opens the dump site from a story checkpoint, clears its waves and dies at the Gemeliers' block
 * to check what the reload restores. Two static values, the checkpoint status and the boss-reached
 * flag, are reset first, because static fields outlive a single test. The test reads the story
 * step stored when the scene starts. It then forces each wave's death, checks the boss block is
 * reached, kills the player and returns through game over. The reloaded state is then compared
 * field by field.
 */
using System.Linq;
using Game.Combat;
using Game.Combat.Common;
using Game.Scenario.BakersFarm.DumpSite.Scripts;
using NonPlayableCharacters;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Combat
{
    /// <summary>The dump site's own scripts: the story step stored as it starts, and the checkpoint at the Gemeliers' block.</summary>
    public class DumpSiteLevelTests
    {
        [Fact]
        public void DeadAtTheGemeliersTheLevelReloadsAtTheirBlockWithTheCinematicsPeopleHiddenAndItsStoryStepStored()
        {
            DumpSiteCombatFinished.ResetCheckpointStatus();
            GemeliersBlockListener.reachedBossCombatAtThisSession = false;
            // The clay bar's checkpoint: its main step is 190.
            Open("DumpSite", checkpoint: "2_clay_bar_story");
            EngineLoop.Seconds(4f);
            Assert.Equal(190, Object.FindObjectOfType<InitialStoryStepStorer>().mainStoryStepValueAtSceneInit);
            Player.transform.position = new Vector3(-1.5f, 0f);
            Hold(KeyCode.D, 0.3f);
            // Three rounds of a 2.5 s wait and then a killing hit on every live enemy clear the
            // waves ahead of the boss block.
            for (int i = 0; i < 3; i++)
            {
                EngineLoop.Seconds(2.5f);
                foreach (var enemy in Object.FindObjectsOfType<NpcFSM>().Where(enemy => !enemy.IsDead()))
                    enemy.CombatFsm.Selector.HitReceiver.Hit(HitDescriptor.HugeDamage(AttackRegistry.GenerateAttackId("Test"), 1, Player.transform));
            }
            EngineLoop.Seconds(3f);
            Assert.True(GemeliersBlockListener.reachedBossCombatAtThisSession);
            Assert.True(GameObject.Find("Jack"));
            // A killing hit on the player brings GameOver within 3 s, and Escape reloads.
            Player.CombatFSM._selector.HitReceiver.Hit(HitDescriptor.HugeDamage(AttackRegistry.GenerateAttackId("Test"), 1, Player.transform));
            EngineLoop.Seconds(3f);
            Assert.Equal("GameOver", SelectorsManager.GameDirector.currentStateName);
            GameStart.Tap(KeyCode.Escape);
            EngineLoop.Seconds(3f);
            // The reload puts the player at (3, 0) with 100 life, inside the Boss block, with Jack
            // and Tommy absent.
            Assert.Equal(new Vector3(3f, 0f), Player.transform.position);
            Assert.Equal(100, Player.Character.GetCurrentLife());
            Assert.Equal("Boss", Object.FindObjectOfType<global::Game.Combat.Common.Scripts.CombatCorridorFlow.CombatCorridorFlow>().CurrentBlock.name);
            Assert.False(GameObject.Find("Jack"));
            Assert.False(GameObject.Find("Tommy"));
        }
    }
}
