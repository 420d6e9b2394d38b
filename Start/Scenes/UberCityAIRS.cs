using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The AIRS quarter of Uber City, a combat scene: the player against the AIRS robots. The minion
    /// spawner brings them in two at a time, each with the entrance of its spawn point: the
    /// grabber, the hacksaw and the wrestler.
    /// </summary>
    public static class UberCityAIRS
    {
        public static void Register()
        {
            EngineLoop.AddScene("UberCityAIRS", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-6f, 0f));
                Arena.Build(-20f, 20f, -6f, 6f);
                CombatPools.Build();
                CombatHud.Build();
                Spawner.Build(2, true, Enemy.Prefab(AirsRobots.Grabber(Vector3.zero)), Enemy.Prefab(AirsRobots.Hacksaw(Vector3.zero)),
                    Enemy.Prefab(AirsRobots.Wrestler(Vector3.zero)));
            });
        }
    }
}
