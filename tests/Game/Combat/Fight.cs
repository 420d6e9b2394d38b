using System;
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

        public static void Begin(Action build = null, float playerX = 0f)
        {
            GameStart.NewDataPath();
            GeneralSettings.currentGameStatus = JsonUtility.FromJson<CurrentGameStatus>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets/CheckPoints/new_game.json")));
            GeneralSettings.profileLoaded = true;
            GameStart.Run("Fight", () => EngineLoop.AddScene("Fight", () =>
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

        /// <summary>A bully placed in the scene, fighting from the start.</summary>
        public static NpcFSM Enemy(Vector3 position)
        {
            var body = Bully.Build(position);
            body.transform.SetParent(GameObject.Find("NpcGroup").transform);
            var toCombat = GameObject.Find("EnterCombat").AddComponent<EffectGameCharacterToCombat>();
            toCombat.characterName = "BW_Bully";
            var causeAndEffect = toCombat.GetComponent<CauseAndEffect>();
            causeAndEffect.effects = new Effect[] { causeAndEffect.effects[0], toCombat };
            return body.GetComponentInChildren<NpcFSM>();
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
