using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The desert by the Scrap Riders' base, a destination of the bike map: the gameplay root, the
    /// player, and Rast's bike six units to the right with the bike map.
    /// </summary>
    public static class SRBaseDesert
    {
        public static void Register()
        {
            EngineLoop.AddScene("SRBaseDesert", () =>
            {
                Gameplay.Root("BikeMap");
                Rast.Build(Vector3.zero);
                Bikes.Stop(new Vector3(6f, 0f, 0f));
                Bikes.EndingDemo();
            });
        }
    }
}
