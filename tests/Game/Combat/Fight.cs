using System;
using System.Collections.Generic;
using System.IO;
using Game.Combat.Player;
using Game.Player;
using NonPlayableCharacters;
using Start.Prefabs;
using UnityEngine;

namespace Tests.Game.Combat
{
    /// <summary>
    /// A combat scene from Start's builders (the gameplay root, Rast, the arena, pools and HUD,
    /// and what the test adds), started on the new game's save, run until the player fights.
    /// </summary>
    public static class Fight
    {
        public static PlayerStatesMachine Player => SelectorsManager.Player;
        public static RastCombat Machine => Player.CombatFSM;
        public static string Melee => Player.MeleeFSM.currentStateName;

        /// <summary>What the code logged since Begin.</summary>
        public static List<string> Log { get; private set; }

        /// <summary>Fails on any exception or error the code logged.</summary>
        public static void NoErrors() => Xunit.Assert.Empty(Log.FindAll(line => (line.StartsWith("Exception") || line.StartsWith("Error")) && !line.Contains("Steam")));

        public static void Begin(Action build = null, float playerX = 0f)
        {
            Open("Fight", () => EngineLoop.AddScene("Fight", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(playerX, 0f));
                Arena.Build(-20f, 20f, -6f, 6f);
                CombatPools.Build(Bully.Prefab());
                CombatHud.Build();
                build?.Invoke();
            }));
            EngineLoop.Frames(3);
        }

        /// <summary>Starts the scene on a checkpoint's save (the new game's unless named), as a new process would (no fighters of an earlier run).</summary>
        public static void Open(string scene, Action register = null, string checkpoint = "new_game")
        {
            GameStart.NewDataPath();
            typeof(global::Game.Combat.Common.Scripts.FighterSet.FighterSet).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            GeneralSettings.currentGameStatus = JsonUtility.FromJson<CurrentGameStatus>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets/CheckPoints/" + checkpoint + ".json")));
            GeneralSettings.profileLoaded = true;
            Log = GameStart.Run(scene, register);
        }

        /// <summary>A bully placed in the scene as Start places an enemy, fighting from the start.</summary>
        public static NpcFSM Enemy(Vector3 position) => Start.Prefabs.Enemy.Place(Bully.Build(position), position);

        /// <summary>Gives the enemy the combat tutorial's passive brain: it waits, facing the player.</summary>
        public static NpcFSM Passive(NpcFSM enemy)
        {
            enemy.CombatFsm.OverrideBrain(new global::Game.CombatTutorial.NewTutorial.Helpers.PassiveBrain(enemy.CombatFsm.Selector));
            enemy.CombatFsm.SetCurrentState("Wait");
            return enemy;
        }

        /// <summary>Holds a key down for the given seconds of game time.</summary>
        public static void Hold(KeyCode key, float seconds)
        {
            Input.Press(key);
            EngineLoop.Seconds(seconds);
            Input.Release(key);
            EngineLoop.Frames(1);
        }
    }
}
