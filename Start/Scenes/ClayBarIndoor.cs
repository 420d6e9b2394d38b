using Game.Scenario.ClayBar;
using Start.Prefabs;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// Inside Clay's bar: the gameplay root, the player, and the door back to the desert at x -8.
    /// The desert's end, at its x 9, is the scene's EndSceneEffect: its sibling EffectChangeScene
    /// loads this scene with the door's transition id, so the player arrives at this door's spawner.
    /// </summary>
    public static class ClayBarIndoor
    {
        public const string Name = "ClayBarIndoor";
        /// <summary>The transition id of the door between the desert and the bar: both sides carry it.</summary>
        public const string Door = "ClayBarDoor";

        public static void Register()
        {
            EngineLoop.AddScene(Name, () =>
            {
                Gameplay.Root();
                Rast.Build(Vector3.zero);
                Zones.Door(Door, ClayBarDesert.Name, new Vector2(-8f, 0f), new Vector2(-6f, 0f), true);
            });
        }

        /// <summary>The desert's end at x 9: walking in runs its EndSceneEffect, which loads the bar; back from it the player stands at x 7.5.</summary>
        public static EndSceneEffect End()
        {
            var change = Zones.Door(Door, Name, new Vector2(9f, 0f), new Vector2(7.5f, 0f), false);
            var end = change.gameObject.AddComponent<EndSceneEffect>();
            change.GetComponent<CauseAndEffect>().effects = new Effect[] { end };
            return end;
        }
    }
}
