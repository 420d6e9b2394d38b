/*
 * Runs the VR arena from RastRoom on the new-game checkpoint and checks arena selection, waves,
 * pause and saves. The tests seed saves through GameSaver with a local SceneState matching the
 * saved fields. They use the folder read by reflection from SaveOperation and name each file with
 * the Base64 of its arena's name, so arenas can be marked done before one is chosen. Until steps
 * frames until the arena's state machine reaches a named state. KnockOut ends a wave by sending
 * each live enemy a huge hit.
 */
using System;
using System.IO;
using System.Text;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Save;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Game.GameStart;

namespace Tests.Game
{
    /// <summary>The VR arena: an unlocked arena's waves fought to the end and saved (the last of the four giving the achievement), and the rules of its saves.</summary>
    public class VrArenaTests
    {
        /// <summary>An arena's save as SaveOperation writes it.</summary>
        [Serializable]
        class SceneState { public string name; public int wavesPassed; public bool completed; }

        /// <summary>The arenas' save folder as the game fixed it on first use (its profile then).</summary>
        static string Folder => (string)typeof(GameSaver<SceneState>).Assembly.GetType("Game.States.VrCombat.SaveOperation")
            .GetField("SAVE_FOLDER_NAME", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        /// <summary>
        /// UTF-8 then Base64: for example, "Desert" becomes "RGVzZXJ0".
        /// </summary>
        static string File(string arena) => Convert.ToBase64String(Encoding.UTF8.GetBytes(arena));

        /// <summary>
        /// Kept from Begin so a test can look for the achievement line.
        /// </summary>
        static System.Collections.Generic.List<string> Log;

        /// <summary>RastRoom on the new game's save, then the arena loaded from it as a door would.</summary>
        static global::Game.VrCombat.VrCombat Begin()
        {
            NewDataPath();
            // Clears the fighter singleton so the new run does not start with the last run's
            // fighters.
            typeof(global::Game.Combat.Common.Scripts.FighterSet.FighterSet).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            GeneralSettings.currentGameStatus = JsonUtility.FromJson<CurrentGameStatus>(
                System.IO.File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets/CheckPoints/new_game.json")));
            GeneralSettings.profileLoaded = true;
            Log = Run("RastRoom");
            EngineLoop.Frames(3);
            // Loads the arena with an empty argument and no transition; the five frames let the
            // arena scene set itself up.
            global::Game.Scene.Management.Load("VrCombat", "", global::Game.Scene.Management.TransitionType.None);
            EngineLoop.Frames(5);
            return UnityEngine.Object.FindObjectOfType<global::Game.VrCombat.VrCombat>();
        }

        static void Until(global::Game.VrCombat.VrCombat arena, string state)
        {
            // Steps at most 1800 frames, then asserts, so a stuck arena fails with the expected
            // and actual state names.
            for (int i = 0; i < 1800 && arena.currentStateName != state; i++) EngineLoop.Frame();
            Assert.Equal(state, arena.currentStateName);
        }

        /// <summary>Knocks out the wave's enemies through their hit handler.</summary>
        static void KnockOut(global::Game.VrCombat.VrCombat arena)
        {
            EngineLoop.Seconds(1f);
            // Inactive children are included, and enemies not spawned yet or already defeated are
            // skipped.
            foreach (var definition in arena.SelectedScene.GetComponentsInChildren<EnemyDefinition>(true))
                if (definition.instance && !definition.IsDefeated)
                    definition.instance.CombatFsm.OnHit(global::Game.Combat.HitDescriptor.HugeDamage(global::Game.Combat.Common.AttackRegistry.GenerateAttackId("test"), 1, SelectorsManager.Player.transform));
        }

        [Fact]
        public void AnUnlockedArenaIsFoughtWaveByWaveSavedAndLeftBackToTheDoorsScene()
        {
            var arena = Begin();
            Until(arena, "SelectingScene");
            foreach (var name in new[] { "ShimaiSisters", "Airs", "Vikings" })
                GameSaver<SceneState>.Save(Folder, File(name), new SceneState { name = name, wavesPassed = 2, completed = true });
            Tap(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
            // The arena two steps to the right does not start, so selection stays open.
            Assert.Equal("SelectingScene", arena.currentStateName);
            Tap(KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.Return);
            Until(arena, "ShowingBackground");
            Assert.Equal("Desert", arena.SelectedScene.name);
            Until(arena, "Preparing");
            Until(arena, "Fighting");
            EngineLoop.Seconds(0.5f);
            // P pauses inside the Fighting sub-machine rather than leaving it, and a second P
            // resumes.
            Tap(KeyCode.P);
            var fight = arena.GetState<global::ElreZo.StateMachine.StateMachineMB>("Fighting");
            Assert.Equal("Paused", fight.currentStateName);
            Tap(KeyCode.P);
            Assert.Equal("Fighting", fight.currentStateName);
            KnockOut(arena);
            Until(arena, "WaveDone");
            // Each wave done is saved right away, so the first wave leaves wavesPassed at 1.
            Assert.Equal(1, GameSaver<SceneState>.Load(Folder, File("Desert")).wavesPassed);
            Until(arena, "Fighting");
            KnockOut(arena);
            Until(arena, "GameFinished");
            var saved = GameSaver<SceneState>.Load(Folder, File("Desert"));
            Assert.Equal(2, saved.wavesPassed);
            Assert.True(saved.completed);
            // The achievement is logged because the seeded arenas plus Desert make all four
            // completed.
            Assert.Contains(Log, line => line.EndsWith("Unblocking achievement COMPLETE_VR"));
            EngineLoop.Seconds(5f);
            // Down then Return on the finish menu leave for RastRoom.
            Tap(KeyCode.DownArrow, KeyCode.Return);
            EngineLoop.Seconds(2f);
            Assert.Equal("RastRoom", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PRunsTheArenasPauseAloneAndSelectSceneLeavesNothingOpen()
        {
            var arena = Begin();
            Until(arena, "SelectingScene");
            Tap(KeyCode.Return);
            Until(arena, "Fighting");
            EngineLoop.Seconds(0.5f);
            Tap(KeyCode.P);
            Assert.Equal(0f, Time.timeScale);
            // From the arena's pause, Down and Return go back to scene selection.
            Tap(KeyCode.DownArrow, KeyCode.Return);
            Until(arena, "SelectingScene");
            Tap(KeyCode.Return);
            Until(arena, "Fighting");
            Tap(KeyCode.P);
            EngineLoop.Seconds(1f);
            // After selecting a scene and fighting again, a new pause still holds time at 0 a
            // second later.
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void AFailedReplayKeepsTheBestSaveAndOnlyAllArenasCompletedGiveTheAchievement()
        {
            var arena = Begin();
            Until(arena, "SelectingScene");
            foreach (var name in new[] { "Desert", "ShimaiSisters", "Airs", "Vikings" })
                GameSaver<SceneState>.Save(Folder, File(name), new SceneState { name = name, wavesPassed = 2, completed = name != "Vikings" });
            Assert.False(arena.AllScenariosCompleted);
            Tap(KeyCode.Return);
            Until(arena, "Fighting");
            EngineLoop.Seconds(0.5f);
            // A death early in a replay must not lower Desert's saved two waves or its completed
            // flag.
            arena.OnPlayerDeath();
            var saved = GameSaver<SceneState>.Load(Folder, File("Desert"));
            Assert.Equal(2, saved.wavesPassed);
            Assert.True(saved.completed);
            GameSaver<SceneState>.Save(Folder, File("Vikings"), new SceneState { name = "Vikings", wavesPassed = 3, completed = true });
            // The check reads the saves again, so saving Vikings as completed turns it true
            // without a new arena.
            Assert.True(arena.AllScenariosCompleted);
        }
    }
}
