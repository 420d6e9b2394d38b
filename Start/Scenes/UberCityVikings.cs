using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The Vikings' street in Uber City, a combat scene: the player against the Vikings. The
    /// minion spawner brings them in two at a time, each with the entrance of its spawn point:
    /// the axe man, the shield man and the techno exploder; the ally 50N1 fights beside the
    /// player.
    /// </summary>
    public static class UberCityVikings
    {
        public static void Register()
        {
            EngineLoop.AddScene("UberCityVikings", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-6f, 0f));
                Arena.Build(-20f, 20f, -6f, 6f);
                CombatPools.Build();
                CombatHud.Build();
                Spawner.Build(2, true, Enemy.Prefab(Vikings.AxeMan(Vector3.zero)), Enemy.Prefab(Vikings.ShieldMan(Vector3.zero)),
                    Enemy.Prefab(Vikings.TechnoExploder(Vector3.zero)));
                Enemy.Place(Ally50N1.Build(Vector3.zero), new Vector3(-8f, 2f));
            });
        }
    }
}
