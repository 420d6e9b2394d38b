using Game.CauseEffect;
using Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts;
using Start.Prefabs;
using Start.Prefabs.Bosses;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// The Iron Pin-Ups boss's room under the subway, loaded when the subway combat finishes: the
    /// boss waiting at the back, its DirectorScript (started as the scene starts) with the
    /// opening and closing timelines, the roof that breaks, the boss's life bar and the minion
    /// spawner with the subway's Iron Pin-Ups; the director ends by loading SubwayCombatBosRoof.
    /// </summary>
    public static class SubwayCombatBoss
    {
        public static void Register()
        {
            EngineLoop.AddScene("SubwayCombatBoss", () =>
            {
                BossArena.Build(new Vector3(-6f, 0f));
                var boss = IronPinUpsBoss.Build(new Vector3(6f, 0f));
                boss.transform.SetParent(GameObject.Find("NpcGroup").transform);
                var director = new GameObject("DirectorScript").AddComponent<DirectorScript>();
                director.bossGameObject = boss;
                director.bossWaitingBack = new GameObject("BossWaitingBack");
                director.firstAnimationDirector = BossArena.Timeline("InitialCinematic", 3, ("Rast/RastSprite", new Vector3(-6f, 0f)), ("Boss/BossSprite", new Vector3(4f, 0f)));
                director.director = BossArena.Timeline("EndCinematic", 3, ("RastMark", new Vector3(-3f, 0f)), ("BossMark", new Vector3(3f, 0f)));
                director.scrapRoof = new GameObject("ScrapRoof");
                director.bossLifeBarGameObject = BossArena.LifeBar();
                director.minionSpawner = Spawner.Build(2, false, Enemy.Prefab(IronPinUps.BatGirl(Vector3.zero)), Enemy.Prefab(IronPinUps.Karateka(Vector3.zero)),
                    Enemy.Prefab(IronPinUps.Ninjaka(Vector3.zero)), Enemy.Prefab(IronPinUps.Boxer(Vector3.zero)));
                StartAtEnter(director.gameObject, "StartHandling");
            });
        }

        /// <summary>Adds to the scene's entering cause and effect a message sent to the director.</summary>
        public static void StartAtEnter(GameObject director, string message)
        {
            var causeAndEffect = GameObject.Find("EnterCombat").GetComponent<CauseAndEffect>();
            var send = causeAndEffect.gameObject.AddComponent<EffectSendMessage>();
            send.gameObjectReference = director;
            send.message = message;
            causeAndEffect.effects = new Effect[] { causeAndEffect.effects[0], send };
        }
    }
}
