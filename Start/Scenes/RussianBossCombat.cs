using Start.Prefabs;
using Start.Prefabs.Bosses;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// The Russian boss's fight: the combat scene's root, the player and the boss with its
    /// minions; the boss's death turns on "OnRussianBossDeath", which puts the director back in
    /// exploration.
    /// </summary>
    public static class RussianBossCombat
    {
        public static void Register()
        {
            EngineLoop.AddScene("RussianBossCombat", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-4f, 0f));
                Arena.Build(-9f, 9f, -5f, 5f);
                CombatPools.Build();
                CombatHud.Build();
                RussianBoss.Build(new Vector3(4f, 0f));
                var end = Child(GameObject.Find("Triggers"), "OnRussianBossDeath");
                end.SetActive(false);
                var causeAndEffect = end.AddComponent<CauseAndEffect>();
                causeAndEffect.id = "OnRussianBossDeath";
                causeAndEffect.mySensors = new Sensor[0];
                causeAndEffect.autoDisableAfterEffect = true;
                causeAndEffect.effects = new Effect[] { end.AddComponent<EffectGameDirectorChangeState>() };
            });
        }
    }
}
