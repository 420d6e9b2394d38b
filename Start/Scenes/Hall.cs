using Game.CauseEffect;
using Game.Scripts.Camera.FreeCameraLimits;
using Start.Prefabs;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// The hall outside Rast's room: the gameplay root, the player, the free camera limits
    /// ("Scenario/FreeCameraLimits", x -10 to 20, y -2 to 14) inside which the camera follows the
    /// player from the start, a skyline that scrolls at half the camera's pace, and the door back
    /// to the room at x -8.
    /// </summary>
    public static class Hall
    {
        public const string Name = "Hall";
        /// <summary>The transition id of the door between the room and the hall: both doors carry it.</summary>
        public const string Door = "RastRoomDoor";

        public static void Register()
        {
            EngineLoop.AddScene(Name, () =>
            {
                Gameplay.Root();
                Rast.Build(Vector3.zero);
                var scenario = new GameObject("Scenario");
                var limits = Child(scenario, "FreeCameraLimits");
                limits.AddComponent<StaticLimits>();
                Child(limits, "Left").transform.position = new Vector3(-10f, 0f);
                Child(limits, "Right").transform.position = new Vector3(20f, 0f);
                Child(limits, "Top").transform.position = new Vector3(0f, 14f);
                Child(limits, "Bottom").transform.position = new Vector3(0f, -2f);
                var follow = Zones.Effect<EffectFsmChangeState>(Zones.Cause("FollowPlayer"));
                follow.fsm = Object.FindObjectOfType<CameraStatesManager>();
                follow.state = CameraStatesManager.FOLLOWING_CHARACTER_STATE;

                var skyline = Child(scenario, "Skyline");
                skyline.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Scenario/Skyline");
                skyline.AddComponent<SpriteToCameraSize>();
                var parallax = scenario.AddComponent<ParallaxScrolling>();
                parallax.enable = true;
                parallax.gameCamera = GameObject.Find("CameraGroup/Main Camera").transform;
                parallax.parallaxElements = new[] { new ParallaxElement { name = "Skyline", image = skyline, variationX = 0.5f } };

                Zones.Door(Door, "RastRoom", new Vector2(-8f, 0f), new Vector2(-6f, 0f), true);
            });
        }
    }
}
