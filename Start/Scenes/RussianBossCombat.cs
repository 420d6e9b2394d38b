using Start.Prefabs;
using Start.Prefabs.Bosses;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The Russian boss's fight: the combat scene's root, the player, and the boss with its
    /// minions and surroundings, and the scenery at the
    /// arena's sides.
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
                // Scenery at the arena's sides, where what the bullets throw into the air stops.
                foreach (var side in new[] { -1, 1 })
                {
                    var scenery = new GameObject(side < 0 ? "LeftScenery" : "RightScenery") { layer = LayerSettings.Layer("Scenario") };
                    scenery.transform.position = new Vector3(9.3f * side, 0f);
                    scenery.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 30f);
                }
                CombatPools.Build();
                CombatHud.Build();
                RussianBoss.Build(new Vector3(4f, 0f));
                RussianBoss.Surroundings();
            });
        }
    }
}
