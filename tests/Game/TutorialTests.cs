/*
 * Plays the combat tutorial from its checkpoint save and checks both its steps and the training
 * droids' pool. Begin resets the fighter singleton and loads the checkpoint JSON into
 * GeneralSettings. It then runs the checkpoint's active scene and keeps the engine log for the
 * first test's error scan. Play waits for a named step of the "Playing" sub-machine and then types
 * the keys that complete it. The calls follow the tutorial's order, and each one relies on the
 * previous step having completed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ElreZo.StateMachine;
using Game.CombatTutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Game.GameStart;

namespace Tests.Game
{
    /// <summary>The combat tutorial: its steps in order against the training droids, and the droids' pool.</summary>
    public class TutorialTests
    {
        /// <summary>
        /// Set by Begin and scanned by the first test for exceptions and errors.
        /// </summary>
        static List<string> log;

        /// <summary>The tutorial's scene from Start, on the 1_combat_tutorial checkpoint's save, once combat has begun.</summary>
        static VrTutorialManager Begin()
        {
            NewDataPath();
            // A new process starts without the last run's fighters.
            typeof(global::Game.Combat.Common.Scripts.FighterSet.FighterSet).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // The checkpoint JSON sits under StreamingAssets next to the test binaries; its
            // active_scene chooses the scene that Run starts.
            GeneralSettings.currentGameStatus = JsonUtility.FromJson<CurrentGameStatus>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets/CheckPoints/1_combat_tutorial.json")));
            GeneralSettings.profileLoaded = true;
            log = Run(GeneralSettings.currentGameStatus.active_scene);
            EngineLoop.Frames(3);
            return UnityEngine.Object.FindObjectOfType<VrTutorialManager>();
        }

        /// <summary>
        /// The tutorial's steps are states of the "Playing" sub-machine, not of the manager itself.
        /// </summary>
        static string Step(VrTutorialManager manager) => manager.GetState<StateMachineMB>("Playing").currentStateName;

        /// <summary>Waits until the tutorial shows the step, then types its keys.</summary>
        static void Play(VrTutorialManager manager, List<string> steps, string step, params KeyCode[] keys)
        {
            // Waits up to 3600 frames. If the step never shows, the current step is recorded
            // instead, and the final sequence assert fails there.
            for (int i = 0; i < 3600 && Step(manager) != step; i++) EngineLoop.Frame();
            steps.Add(Step(manager));
            // The fade gives the input back at 0.5 s; a droid takes hits once it has appeared.
            EngineLoop.Seconds(1.5f);
            foreach (var key in keys)
            {
                // KeyCode.None stands for a 0.2 s gap, which spaces the basic combo's J presses
                // and the gun's Q presses.
                if (key == KeyCode.None) EngineLoop.Seconds(0.2f);
                else Tap(key);
            }
        }

        [Fact]
        public void EachStepCompletesOnWhatThePlayerDoesAndTheEndLoadsRastRoom()
        {
            var manager = Begin();
            var steps = new List<string>();
            var label = manager.transform.Find("States/Playing/States/Welcome/Text/Label").GetComponent<TMPro.TMP_Text>();
            Play(manager, steps, "Welcome");
            Assert.Equal("Welcome to the VR training. Follow the instructions to learn how to fight.", label.text);
            Play(manager, steps, "BasicCombo", KeyCode.J, KeyCode.None, KeyCode.J, KeyCode.None, KeyCode.J);
            Play(manager, steps, "Jump", KeyCode.Space);
            Play(manager, steps, "Charge");
            // The charge step needs J held for a second, so J is pressed and released here rather
            // than passed to Play.
            Input.Press(KeyCode.J);
            EngineLoop.Seconds(1f);
            Input.Release(KeyCode.J);
            Play(manager, steps, "PickBullet");
            // The walk right is followed by H, which picks up the bullet.
            Input.Press(KeyCode.D);
            EngineLoop.Seconds(0.3f);
            Input.Release(KeyCode.D);
            EngineLoop.Seconds(0.2f);
            Tap(KeyCode.H);
            Play(manager, steps, "Gun", KeyCode.Q, KeyCode.None, KeyCode.None, KeyCode.None, KeyCode.Q);
            Play(manager, steps, "LifeBar");
            Play(manager, steps, "PresentSpecialAttack");
            Play(manager, steps, "GroundSpecialAttack", KeyCode.U);
            Play(manager, steps, "AirSpecialAttack", KeyCode.Space, KeyCode.U);
            Play(manager, steps, "Evade", KeyCode.W, KeyCode.W);
            // Gives the tutorial's end time to load RastRoom.
            EngineLoop.Seconds(6f);
            Assert.Equal(new[] { "Welcome", "BasicCombo", "Jump", "Charge", "PickBullet", "Gun", "LifeBar", "PresentSpecialAttack",
                "GroundSpecialAttack", "AirSpecialAttack", "Evade" }, steps);
            Assert.Equal("RastRoom", SceneManager.GetActiveScene().name);
            // && binds tighter than ||, so every Exception line counts, while Error lines count
            // only when they do not mention Steam.
            Assert.Empty(log.FindAll(line => line.StartsWith("Exception") || line.StartsWith("Error") && !line.Contains("Steam")));
        }

        [Fact]
        public void AResurrectedDroidComesBackPassiveAndThePoolRunsOut()
        {
            var manager = Begin();
            EngineLoop.Seconds(1f);
            var spawned = new List<NonPlayableCharacters.NpcFSM>();
            // One droid is spawned for each entry in enemies, which uses up the pool, so the next
            // spawn returns null.
            for (int i = 0; i < manager.enemies.Length; i++) spawned.Add(manager.SpawnNonAttackerNpc(new Vector3(2f + i, 0f), -1));
            Assert.Null(manager.SpawnNonAttackerNpc(Vector3.zero, -1));
            EngineLoop.Seconds(2f);
            // After two seconds every spawned droid is active and in combat, but waits and does
            // not attack.
            foreach (var droid in spawned)
            {
                Assert.True(droid.RootTr.gameObject.activeInHierarchy);
                Assert.Equal("Combat", droid.currentStateName);
                Assert.Equal("Wait", droid.CombatFsm.currentStateName);
                Assert.False(droid.CombatFsm.IsAttacking());
            }
        }
    }
}
