using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// Rast's room, where New Game begins: the gameplay root, the player, and the room's
    /// interactive elements and cause and effects.
    /// </summary>
    public static class RastRoom
    {
        public static void Register()
        {
            EngineLoop.AddScene("RastRoom", () =>
            {
                Gameplay.Root();
                Rast.Build(Vector3.zero);
            });
        }
    }
}
