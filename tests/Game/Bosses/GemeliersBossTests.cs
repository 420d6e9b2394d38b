/*
 * Plays the dump site's combat corridor up to its Boss block and the Gemeliers' fight.
 * ReachTheGemeliers resets the finished-combat checkpoint, clears three rounds of enemies with
 * direct hits, walks into the Boss block and waits through the entrance cinematic. The tests then
 * check the two Gemeliers' lives and the corridor flow's wave changes. They also check the
 * demolition ball's states, read from its private inline machine, the crane's explosion and the
 * reload at the checkpoint.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Game.Scenario.BakersFarm.DumpSite.Scripts;
using Game.Combat;
using Game.Combat.Common;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Scenario.BakersFarm.DumpSite.Scripts;
using NonPlayableCharacters;
using Outriders.Events;
using UnityEngine;
using Xunit;
using static Tests.Game.Combat.Fight;

namespace Tests.Game.Bosses
{
    /// <summary>The Gemeliers at the end of the dump site's corridor: their entrance, the fight with the demolition ball, their defeat and the crane's end.</summary>
    public class GemeliersBossTests
    {
        static CombatCorridorFlow Flow => Object.FindObjectOfType<CombatCorridorFlow>();
        /// <summary>
        /// Null when the current block has no wave, through the null-conditional access.
        /// </summary>
        static string Wave => Flow.CurrentBlock.CurrentWave?.name;
        /// <summary>
        /// Each Gemelier is found by its parent's name, the given name with "(Clone)" added. Single
        /// throws if none or more than one match.
        /// </summary>
        static NpcFSM Gemelier(string name) => Object.FindObjectsOfType<NpcFSM>().Single(npc => npc.transform.parent.name == name + "(Clone)");

        static void Kill(NpcFSM enemy, int damage = 1000) =>
            enemy.CombatFsm.Selector.HitReceiver.Hit(new HitDescriptor(AttackRegistry.GenerateAttackId("Test"), damage, 1, true, false, Player.transform, new Vector2(0.5f, 0.3f)));

        /// <summary>The dump site from its start, through its bullies, until the Gemeliers' fight starts.</summary>
        static void ReachTheGemeliers()
        {
            DumpSiteCombatFinished.ResetCheckpointStatus();
            Open("DumpSite");
            EngineLoop.Seconds(4f);
            // Places the player at x -1.5 and walks right for 0.3 s. Then three times, 2.5 s
            // apart, every living NPC is killed, after which the flow must reach the Boss block.
            Player.transform.position = new Vector3(-1.5f, 0f);
            Hold(KeyCode.D, 0.3f);
            for (int i = 0; i < 3; i++)
            {
                EngineLoop.Seconds(2.5f);
                foreach (var enemy in Object.FindObjectsOfType<NpcFSM>().Where(enemy => !enemy.IsDead())) Kill(enemy);
            }
            EngineLoop.Seconds(3f);
            Assert.Equal("Boss", Flow.CurrentBlock.name);
            // Moving to x 4 and walking right starts the entrance cinematic wave; 4.5 s later the
            // combat wave is running.
            Player.transform.position = new Vector3(4f, 0f);
            Hold(KeyCode.D, 0.3f);
            Assert.Equal("EntranceCinematic", Wave);
            EngineLoop.Seconds(4.5f);
            Assert.Equal("GemeliersCombat", Wave);
        }

        [Fact]
        public void TheGemeliersComeInFightBesideTheDemolitionBallAndTheirDefeatBlowsUpTheCraneBeforeTheWayOut()
        {
            ReachTheGemeliers();
            var normal = Gemelier("BW_Gemelier");
            var poisoner = Gemelier("BW_GemelierPoison");
            Assert.Equal(new[] { 30, 50 }, new[] { normal.CombatFsm.Selector.Character.maxLife, poisoner.CombatFsm.Selector.Character.maxLife });
            var life = Player.Character.GetCurrentLife();
            EngineLoop.Seconds(6f);
            Assert.True(Player.Character.GetCurrentLife() < life);
            var events = new List<string>();
            EventQueue.instance.AddListener("Combat_Level_Finished", e => events.Add(e.key));
            // After 15 damage, half the normal Gemelier's 30 life, exactly one dialog box reads
            // "Get him!" and the minion spawner is active. Killing both Gemeliers moves the flow
            // to EndCinematic two frames later, with the crane playing Explode. After 12 s the
            // level-finished event has fired and the player is back in exploration.
            Kill(normal, 15);
            EngineLoop.Seconds(0.5f);
            Assert.Single(Object.FindObjectsOfType<global::Game.Combat.DialogBox.Scripts.InGameDialogBox>(), box => box.text.text == "Get him!");
            Assert.True(Flow.GetComponentInChildren<global::Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner.MinionSpawner>(true).gameObject.activeSelf);
            Kill(normal);
            Kill(poisoner);
            EngineLoop.Frames(2);
            Assert.Equal("EndCinematic", Wave);
            Assert.Equal("Explode", Object.FindObjectOfType<global::Assets.Game.Scenario.BakersFarm.DumpSite.Crane.GemeliersCrane>().GetComponentInChildren<global::Game.Scripts.Components.SpriteAnimations.SpriteAnimator>().currentAnimation.name);
            EngineLoop.Seconds(12f);
            Assert.NotEmpty(events);
            Assert.Equal("Exploration", Player.currentStateName);
            NoErrors();
        }
    
        static string Ball()
        {
            var ball = Object.FindObjectOfType<global::Assets.Game.Scenario.BakersFarm.DumpSite.DemolitionBall.DemolitionBall>();
            // The ball's inline machine is private, so it is read by reflection from the
            // _inlineFsm field. The name is null when no state is current.
            var fsm = (global::ElreZo.StateMachine.InlineFsm)ball.GetType().GetField("_inlineFsm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ball);
            return fsm.CurrentState?.Name;
        }

        [Fact]
        public void OneGemelierDownLeavesTheFightGoingAndTheBallHoldsItsDropWhileThePlayerCannotBeHit()
        {
            ReachTheGemeliers();
            // With the poisoner dead, the wave stays GemeliersCombat. While the player is in
            // exploration mode the ball holds BeforeSmashing for 3 s, and it moves on to Smashing
            // within a second of combat mode returning.
            Kill(Gemelier("BW_GemelierPoison"));
            Assert.True(BossFight.Until(() => Ball() == "BeforeSmashing", 10f));
            Assert.Equal("GemeliersCombat", Wave);
            Player.SetExplorationMode();
            EngineLoop.Seconds(3f);
            Assert.Equal("BeforeSmashing", Ball());
            Player.SetCombatMode();
            Assert.True(BossFight.Until(() => Ball() == "Smashing", 1f));
            Assert.Equal("GemeliersCombat", Wave);
        }

        [Fact]
        public void ReloadedAtTheGemeliersCheckpointTheDemolitionBallStartsBeforeItsFirstFixedStep()
        {
            ReachTheGemeliers();
            // Three frames after the scene is reloaded mid-fight, the flow is at the Boss block
            // again and NoErrors must pass.
            UnityEngine.SceneManagement.SceneManager.LoadScene("DumpSite");
            EngineLoop.Frames(3);
            Assert.Equal("Boss", Flow.CurrentBlock.name);
            NoErrors();
        }
}
}
