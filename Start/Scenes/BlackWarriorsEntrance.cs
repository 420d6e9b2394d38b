using Game.Combat.Enemy.Shooter;
using Game.NonPlayableCharacters.BW_Gemelier.Scripts;
using NonPlayableCharacters.BW_Bully;
using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The Black Warriors' entrance, a combat scene: the player against the Black Warriors. The
    /// minion spawner brings them in two at a time, each with the entrance of its spawn point
    /// (the bully bald, masked and armoured, the shooter, the tank normal and armoured, the
    /// Gemeliers); a turret shooter stands to the right and a biker charges across.
    /// </summary>
    public static class BlackWarriorsEntrance
    {
        public static void Register()
        {
            EngineLoop.AddScene("BlackWarriorsEntrance", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-6f, 0f));
                Arena.Build(-20f, 20f, -6f, 6f);
                CombatPools.Build();
                CombatHud.Build();
                Spawner.Build(2, true, Bully.Prefab(), Bully.Prefab(BW_BullyFSM.Type.Black), Bully.Prefab(BW_BullyFSM.Type.Armored),
                    Enemy.Prefab(BlackWarriors.Shooter(Vector3.zero)), Enemy.Prefab(BlackWarriors.Shooter(Vector3.zero, ShooterEnemy.Mode.Normal, true)),
                    Enemy.Prefab(BlackWarriors.Tank(Vector3.zero)), Enemy.Prefab(BlackWarriors.Tank(Vector3.zero, true)),
                    Enemy.Prefab(BlackWarriors.Gemelier(Vector3.zero)), Enemy.Prefab(BlackWarriors.Gemelier(Vector3.zero, BWGemelierCombatFsm.Type.Poisoner)));
                Enemy.Place(BlackWarriors.Shooter(Vector3.zero, ShooterEnemy.Mode.Turret), new Vector3(9f, 2f));
                Enemy.Place(BlackWarriors.Biker(Vector3.zero), new Vector3(12f, -3f));
            });
        }
    }
}
