using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The subway fight, a combat scene: the player against the Iron Pin-Ups. The minion spawner
    /// brings them in two at a time, each with the entrance of its spawn point: the bat girl,
    /// the boxer, the karateka and the ninjaka.
    /// </summary>
    public static class SubwayCombat
    {
        public static void Register()
        {
            EngineLoop.AddScene("SubwayCombat", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-6f, 0f));
                Arena.Build(-20f, 20f, -6f, 6f);
                CombatPools.Build();
                CombatHud.Build();
                Spawner.Build(2, true, Enemy.Prefab(IronPinUps.BatGirl(Vector3.zero)), Enemy.Prefab(IronPinUps.Boxer(Vector3.zero)),
                    Enemy.Prefab(IronPinUps.Karateka(Vector3.zero)), Enemy.Prefab(IronPinUps.Ninjaka(Vector3.zero)));
            });
        }
    }
}
