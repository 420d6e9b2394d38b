using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The Vikings' tavern, where the Vikings' street leads: the gameplay root and the player at
    /// its door (the street's end names no spawner, so he stands where the scene puts him).
    /// </summary>
    public static class UberCityTabern
    {
        public static void Register()
        {
            EngineLoop.AddScene("UberCityTabern", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-8f, 0f));
            });
        }
    }
}
