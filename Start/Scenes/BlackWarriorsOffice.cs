using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The Black Warriors' office, which the Viking boss's, the AIRS boss's and the elevator's directors load: a
    /// plain gameplay scene (the root and the player), as their loads name no spawner.
    /// </summary>
    public static class BlackWarriorsOffice
    {
        public static void Register()
        {
            EngineLoop.AddScene("BlackWarriorsOffice", () =>
            {
                Gameplay.Root();
                Rast.Build(Vector3.zero);
            });
        }
    }
}
