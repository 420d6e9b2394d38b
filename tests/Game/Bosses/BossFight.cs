using System;
using System.Collections.Generic;
using System.IO;
using Game.Combat;
using Game.Combat.Common;
using NonPlayableCharacters;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests.Game.Bosses
{
    /// <summary>A boss scene of Start's, started on the new game's save as a new process would start it.</summary>
    public static class BossFight
    {
        /// <summary>What the code logged since Begin.</summary>
        public static List<string> Log { get; private set; }

        public static string Scene => SceneManager.GetActiveScene().name;

        public static void Begin(string scene)
        {
            GameStart.NewDataPath();
            typeof(global::Game.Combat.Common.Scripts.FighterSet.FighterSet).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            GeneralSettings.currentGameStatus = JsonUtility.FromJson<CurrentGameStatus>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets/CheckPoints/new_game.json")));
            GeneralSettings.profileLoaded = true;
            Log = GameStart.Run(scene);
            EngineLoop.Frames(3);
        }

        /// <summary>The boss's NpcFSM, found by its body's name.</summary>
        public static NpcFSM Boss(string name) => GameObject.Find("NpcGroup").transform.Find(name).GetComponentInChildren<NpcFSM>(true);

        /// <summary>A melee hit of the player's on the boss, through its hurt box.</summary>
        public static HitResult Hit(NpcFSM boss, int damage)
        {
            var player = SelectorsManager.Player.CombatFSM._selector;
            var hit = new HitDescriptor(AttackRegistry.GenerateAttackId("test"), damage, player.FacingDir, true, false,
                player.Position, player.Transform, new Vector2(0.5f, 0.3f), HitDescriptor.Type.MELEE);
            return boss.CombatFsm.Selector.HitReceiver.Hit(hit);
        }

        /// <summary>Runs frames until the condition holds or the seconds pass; answers whether it held.</summary>
        public static bool Until(Func<bool> condition, float seconds)
        {
            for (int frames = 0; frames < seconds * 60; frames++)
            {
                if (condition()) return true;
                EngineLoop.Frame();
            }
            return condition();
        }

        /// <summary>Fails on any exception or error the code logged.</summary>
        public static void NoErrors() => Xunit.Assert.Empty(Log.FindAll(line => (line.StartsWith("Exception") || line.StartsWith("Error")) && !line.Contains("Steam")));
    }
}
