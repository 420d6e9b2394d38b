using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The desert before Clay's bar, where the "2_clay_bar_story" checkpoint begins: the gameplay
    /// root, the player, Rast's bike six units to the right with the bike map, and at x 9 the
    /// scene's end, into the bar (ClayBarIndoor).
    /// </summary>
    public static class ClayBarDesert
    {
        public const string Name = "ClayBarDesert";

        public static void Register()
        {
            EngineLoop.AddScene(Name, () =>
            {
                Gameplay.Root("BikeMap");
                Rast.Build(Vector3.zero);
                Bikes.Stop(new Vector3(6f, 0f, 0f));
                Bikes.EndingDemo();
                ClayBarIndoor.End();
            });
        }
    }
}
