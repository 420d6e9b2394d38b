using Start.Prefabs;
using Start.Prefabs.Bosses;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The AIRS boss's room behind the labyrinth's big door (Definition.UBER_CITY_AIRS_LABYRINTH_BOSS):
    /// the boss arena with its floor and the TV boss with its hands and its CombatDirector, which
    /// ends by loading BlackWarriorsOffice (a plain scene here).
    /// </summary>
    public static class LabyrinthCombatBoss
    {
        public static void Register()
        {
            EngineLoop.AddScene("LabyrinthCombatBoss", () =>
            {
                BossArena.Build(new Vector3(-6f, -1.5f));
                // The floor's edges: the scenery the hands' drag stops at and the player walks within.
                foreach (var (name, position, size) in new[] { ("Floor", new Vector2(0f, -7f), new Vector2(42f, 1f)),
                    ("Back", new Vector2(0f, -0.5f), new Vector2(42f, 1f)) })
                {
                    var wall = new GameObject(name) { layer = LayerSettings.Layer("Scenario") };
                    wall.transform.position = position;
                    wall.AddComponent<BoxCollider2D>().size = size;
                }
                AirsBoss.Build();
            });
        }
    }
}
