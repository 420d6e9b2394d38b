using Game.Scenario.UberCity.IronPinUps;
using Game.Scenario.UberCity.IronPinUps.SubwayCombat.Cinematics.SubwayRoofInitialCinamtic;
using Game.Scenario.UberCity.IronPinUps.SubwayCombat.Scripts;
using NonPlayableCharacters;
using Start.Prefabs.Bosses;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// The roof of the train, where the Iron Pin-Ups boss fight goes on, loaded when the boss
    /// room's director ends: its SceneDirector (started as the scene starts) holds the camera
    /// over the roof, plays the roof's cinematic, puts Rast and the boss at their start positions
    /// for their lines, takes the train out of the tunnel (the tunnel moving off, the overlays
    /// fading, a flash), then the fight with the tunnel cycle running; 3 s after the boss's death
    /// it sets the story step and loads BlackWarriorsOffice. The train shakes every 4 s.
    /// </summary>
    public static class SubwayCombatBosRoof
    {
        public static void Register()
        {
            EngineLoop.AddScene("SubwayCombatBosRoof", () =>
            {
                BossArena.Build(new Vector3(-21f, 22f));
                // The roof lies where the director holds the camera, (-15.5, 26): its limits and walkable grid.
                var limits = GameObject.Find("Scenario/FreeCameraLimits").transform;
                limits.Find("Left").position = new Vector3(-32f, 0f);
                limits.Find("Right").position = new Vector3(1f, 0f);
                limits.Find("Top").position = new Vector3(0f, 28f);
                limits.Find("Bottom").position = new Vector3(0f, 16f);
                ((Pathfinding.GridGraph)GameObject.Find("Pathfinding").GetComponent<AstarPath>().graphs[0]).center = new Vector3(-15.5f, 22f);
                foreach (var x in new[] { -33f, 2f })
                {
                    // The roof's ends, walls that what is thrown along it stops at.
                    var end = new GameObject("RoofEnd");
                    end.layer = Prefabs.LayerSettings.Layer("Scenario");
                    end.transform.position = new Vector3(x, 22f);
                    end.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 30f);
                }
                var boss = IronPinUpsBoss.Build(new Vector3(-10f, 22f));
                boss.transform.SetParent(GameObject.Find("NpcGroup").transform);
                new GameObject("Train").AddComponent<TrainFeel>();
                Child(GameObject.Find("CameraGroup/CameraStatesManager/States"), "Managed").AddComponent<Game.Scripts.Camera.StateMachine.Managed>();
                var director = new GameObject("SceneDirector").AddComponent<SceneDirector>();
                director.cinematicDirector = BossArena.Timeline("RoofCinematic", 3, ("Rast", new Vector3(-24f, 30f)));
                director.playerFsm = Object.FindObjectOfType<Game.Player.PlayerStatesMachine>();
                director.bossFsm = boss.GetComponentInChildren<NpcFSM>();
                director.bossLifeBarGameObject = BossArena.LifeBar();
                director.blackOverlay = Overlay("BlackOverlay");
                director.bgOverlay = Overlay("BackgroundOverlay");
                director.minionSpawner = BossArena.Spawner();
                var starts = Child(director.gameObject, "StartPositions");
                Child(starts, "Rast").transform.position = new Vector3(-21f, 22f);
                Child(starts, "Boss").transform.position = new Vector3(-10f, 22f);
                var cinematic = Child(director.gameObject, "Cinematic");
                Child(cinematic, "Rast").transform.position = new Vector3(-21f, 22f);
                Child(Child(cinematic, "Boss"), "BossSprite").transform.position = new Vector3(-10f, 22f);
                director.tunnel = Tunnel(director);
                SubwayCombatBoss.StartAtEnter(director.gameObject, "StartIntroAnimation");
            });
        }

        static SpriteRenderer Overlay(string name)
        {
            var overlay = new GameObject(name).AddComponent<SpriteRenderer>();
            overlay.gameObject.SetActive(false);
            return overlay;
        }

        /// <summary>
        /// The tunnel around the train: its cycle's sprite and light, the triggers that change the
        /// music as they pass the director (the tunnel's start on it, its end 50 ahead, which the
        /// tunnel's move off brings past it).
        /// </summary>
        static GameObject Tunnel(SceneDirector director)
        {
            var tunnel = new GameObject("Tunnel");
            var cycle = tunnel.AddComponent<TunnelCycle>();
            cycle.spriteTr = Child(tunnel, "TunnelSprite").transform;
            cycle.spriteTr.localPosition = new Vector3(64.75f, 0f);
            cycle.lightTr = Child(tunnel, "TunnelLight").transform;
            cycle.lightTr.localPosition = new Vector3(-0.14f, 0f);
            cycle.blackOverlay = Child(tunnel, "TunnelOverlay").AddComponent<SpriteRenderer>();
            director.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            director.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            director.tunnelStartTrigger = Trigger(tunnel, "TunnelStart", 0f);
            director.tunnelEndTrigger = Trigger(tunnel, "TunnelEnd", 50f);
            return tunnel;
        }

        static BoxCollider2D Trigger(GameObject tunnel, string name, float x)
        {
            var trigger = Child(tunnel, name).AddComponent<BoxCollider2D>();
            trigger.transform.localPosition = new Vector3(x, 0f);
            trigger.isTrigger = true;
            return trigger;
        }
    }
}
