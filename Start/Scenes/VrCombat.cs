using NonPlayableCharacters.TutorialDroids;
using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The VR combat simulation, a combat scene: the player against the tutorial droids, two
    /// that only move about and a fighter droid that attacks.
    /// </summary>
    public static class VrCombat
    {
        public static void Register()
        {
            EngineLoop.AddScene("VrCombat", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-6f, 0f));
                Arena.Build(-20f, 20f, -6f, 6f);
                CombatPools.Build();
                CombatHud.Build();
                Spawner.Stage();
                Enemy.Place(TutorialDroids.Build(Vector3.zero), new Vector3(-2f, 2f));
                Enemy.Place(TutorialDroids.Build(Vector3.zero), new Vector3(2f, -2f));
                Enemy.Place(TutorialDroids.Build(Vector3.zero, TutorialDroidFSM.Type.Fighter), new Vector3(4f, 0f));
            });
        }
    }
}
