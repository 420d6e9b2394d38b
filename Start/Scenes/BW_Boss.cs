using Game.Scenario.UberCity.BlackWarriorsBoss.Scripts;
using NonPlayableCharacters.BW_Bully;
using Start.Prefabs;
using Start.Prefabs.Bosses;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The Black Warriors boss's floor (Definition.BLACK_WARRIOS_BOSS): the boss, put in combat as
    /// the scene starts, and its BWBossCombatDirector with the boss's life bar, the minion
    /// spawner with the bald and the masked bullies, and the after-fight object it shows once the
    /// boss's death has played out.
    /// </summary>
    public static class BW_Boss
    {
        public static void Register()
        {
            EngineLoop.AddScene("BW_Boss", () =>
            {
                BossArena.Build(new Vector3(-6f, 0f));
                var boss = BlackWarriorsBoss.Build(new Vector3(6f, 0f));
                boss.transform.SetParent(GameObject.Find("NpcGroup").transform);
                var toCombat = GameObject.Find("EnterCombat").AddComponent<EffectGameCharacterToCombat>();
                toCombat.characterName = "BW_Boss";
                var causeAndEffect = toCombat.GetComponent<CauseAndEffect>();
                causeAndEffect.effects = new Effect[] { causeAndEffect.effects[0], toCombat };

                var director = new GameObject("BWBossCombatDirector");
                director.SetActive(false);
                var combatDirector = director.AddComponent<BWBossCombatDirector>();
                combatDirector.npcBossGameObject = boss;
                combatDirector.bossLifeBarGameObject = BossArena.LifeBar();
                combatDirector.minionSpawner = Spawner.Build(2, false, Bully.Prefab(), Bully.Prefab(BW_BullyFSM.Type.Black));
                combatDirector.afterFightGameObject = new GameObject("AfterFight");
                combatDirector.afterFightGameObject.SetActive(false);
                director.SetActive(true);
            });
        }
    }
}
