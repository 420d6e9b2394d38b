using Start.Prefabs;
using Start.Prefabs.Bosses;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The Russian boss's fight: the combat scene's root, the player, and the boss with its
    /// minions and surroundings, and the scenery at the arena's sides.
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
                BossArena.Scenery(12f);
                CombatPools.Build();
                CombatHud.Build();
                RussianBoss.Build(new Vector3(4f, 0f));
                RussianBoss.Surroundings();
            });
        }
    }
}
