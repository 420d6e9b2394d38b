using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The desert before Clay's bar, where the "2_clay_bar_story" checkpoint begins: the gameplay
    /// root, the player, and Rast's bike six units to the right with the bike map.
    /// </summary>
    public static class ClayBarDesert
    {
        public static void Register()
        {
            EngineLoop.AddScene("ClayBarDesert", () =>
            {
                Gameplay.Root("BikeMap");
                Rast.Build(Vector3.zero);
                Bikes.Stop(new Vector3(6f, 0f, 0f));
                Bikes.EndingDemo();
            });
        }
    }
}
