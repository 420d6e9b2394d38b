using EZObjectPools;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.TriggerDelegation;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using Game.Scenario.UberCity.Vikings.Combat.Scripts;
using Game.Scenario.UberCity.Vikings.Combat.Scripts.Components;
using Game.Scripts.Camera;
using Game.Scripts.Components;
using Start.Prefabs;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// The Vikings' street in Uber City, a combat corridor: the player against the Vikings (the
    /// axe man, the shield man and the techno exploder, from the minion spawner's pools), the
    /// ally 50N1 beside him. The port: the drakkar comes in and its crew jumps off; the ship: Rast
    /// jumps aboard, it sails, Vikings come on small boats and jump aboard, it lands; the tavern's
    /// street: Rast walks in, and the level's end loads UberCityTabern.
    /// </summary>
    public static class UberCityVikings
    {
        public static void Register()
        {
            EngineLoop.AddScene("UberCityVikings", () =>
            {
                Gameplay.Root();
                Rast.Build(new Vector3(-6f, 0f));
                Arena.Build(-20f, 20f, -6f, 6f);
                CombatPools.Build();
                CombatHud.Build();
                Spawner.Build(2, false, Enemy.Prefab(Vikings.AxeMan(Vector3.zero)), Enemy.Prefab(Vikings.ShieldMan(Vector3.zero)),
                    Enemy.Prefab(Vikings.TechnoExploder(Vector3.zero)));
                Enemy.Place(Ally50N1.Build(Vector3.zero), new Vector3(-8f, 2f));
                Level();
            });
        }

        const float Shore = 72f;

        static void Level()
        {
            var astar = GameObject.Find("Pathfinding").GetComponent<AstarPath>();
            foreach (var name in new[] { "Ship", "Level", "LastPart", "ExitScreen" })
            {
                var graph = (Pathfinding.GridGraph)astar.data.AddGraph(typeof(Pathfinding.GridGraph));
                graph.name = name;
                graph.SetDimensions(41, 21, 0.5f);
            }
            var scenario = GameObject.Find("Scenario");
            var cameraParallax = Sprite(scenario, "Sea", Vector3.zero).gameObject.AddComponent<TextureOffsetParallaxScroll>();
            var autoParallax = cameraParallax.gameObject.AddComponent<AutoTextureOffset>();
            autoParallax.enabled = false;
            // Sailing (the ship block's width, 40) and landing (0.8 of it) slide the scenario 72 to
            // the left: the shore starts that far right, to stand on screen once the ship lands.
            var landing = Sprite(Child(scenario, "LandingPlatform"), "Sprite", new Vector3(Shore + 16f, 0f)).transform.parent;
            var street = Sprite(scenario, "TavernStreet", new Vector3(Shore + 30f, 0f)).transform;
            var door = Sprite(scenario, "TavernDoorFront", new Vector3(Shore + 14f, 3f));
            var drakkar = Drakkar();

            var flow = Corridor.Build();
            var port = Corridor.Block<TransitionCorridorBlock>(flow, "Port", new Vector2(-20f, 6f), new Vector2(20f, -6f));
            var appears = Corridor.Wave<ShipAppears>(port, "ShipAppears");
            appears.drakkar = drakkar;
            Child(appears.gameObject, "TargetPosition").transform.position = new Vector3(-2f, 4f);
            appears.enterDrakkarPoint = Pointer(appears, "EnterDrakkarPoint", new Vector3(-2f, 1.5f));

            var ship = Corridor.Block<TransitionCorridorBlock>(flow, "Ship", new Vector2(-20f, 6f), new Vector2(20f, -6f));
            var boarding = Corridor.Wave<RastEntersTheDrakkar>(ship, "RastEntersTheDrakkar");
            Jump(boarding.gameObject, "Jump", drakkar.transform, new Vector3(1f, 0f));
            var sails = Corridor.Wave<DrakkarSails>(ship, "DrakkarSails");
            sails.drakkar = drakkar;
            sails.cameraMovementParallax = cameraParallax;
            sails.autoParallax = autoParallax;
            Child(sails.gameObject, "TopLimit").transform.position = new Vector3(0f, 6f);
            Child(sails.gameObject, "BottomLimit").transform.position = new Vector3(0f, -6f);
            Boats(Corridor.Wave<CombatInDrakkar>(ship, "CombatInDrakkar"));
            var after = Corridor.Wave<AfterCombat>(ship, "AfterCombat");
            after.drakkar = drakkar;
            after.autoParallax = autoParallax;
            after.cameraMovementParallax = cameraParallax;
            after.landingPlatformTr = landing;
            after.exitShipPointer = Pointer(after, "ExitShipPointer", new Vector3(6f, 0f));
            after._exitShipPoint = Jump(after.gameObject, "ExitShipPoint", scenario.transform, new Vector3(Shore + 10f, 0f));

            var tavern = Corridor.Block<TransitionCorridorBlock>(flow, "TavernStreet", new Vector2(-20f, 6f), new Vector2(20f, -6f));
            tavern.isCheckpoint = true;
            Child(tavern.gameObject, "CheckpointPosition").transform.position = new Vector3(10f, 0f);
            var reached = Corridor.Wave<OnReachedTabernStreet>(tavern, "OnReachedTabernStreet");
            reached.landingSpritePlatformTr = landing;
            reached.tavernStreetSpriteTr = street;
            var enters = Corridor.Wave<RastEntersInTheTavern>(tavern, "RastEntersInTheTavern");
            enters.tavernDoorFront = door;
            enters.exitLevelPointer = Pointer(enters, "ExitLevelPointer", new Vector3(14f, 1.5f));

            var finished = flow.AddComponent<VikingsCombatFinished>();
            finished.landingPlatformTr = landing;
            finished.beforeTavernBlock = tavern;
            flow.AddComponent<CombatCorridorFlow>();
        }

        /// <summary>
        /// The drakkar, off screen to the left: its dragons' emissions, the cliff below it, its
        /// shields, and its crew (an axe man and a shield man, each with the jump to the pier).
        /// </summary>
        static Drakkar Drakkar()
        {
            var drakkar = Sprite(null, "Drakkar", new Vector3(-30f, 0f));
            var dragons = Child(drakkar.gameObject, "Dragons");
            Child(Child(dragons, "Top"), "Emission").AddComponent<ParticleSystem>();
            Child(Child(dragons, "Bottom"), "Emission").AddComponent<ParticleSystem>();
            Child(Child(drakkar.gameObject, "Cliff"), "Bottom");
            Child(drakkar.gameObject, "Shields");
            var enemies = Child(drakkar.gameObject, "Enemies");
            var crew = new[] { Vikings.AxeMan(Vector3.zero), Vikings.ShieldMan(Vector3.zero) };
            for (int i = 0; i < crew.Length; i++)
            {
                var container = Child(enemies, "Container" + i);
                crew[i].transform.SetParent(container.transform);
                crew[i].transform.localPosition = new Vector3(i * 2f, 0f);
                Landing(Jump(container, "JumpToPier", null, new Vector3(2f + i * 3f, -1f - i)));
            }
            return drakkar.gameObject.AddComponent<Drakkar>();
        }

        /// <summary>Two small boats, the places they bring their Vikings to, and the Vikings: two from the boats, one falling from the top.</summary>
        static void Boats(CombatInDrakkar wave)
        {
            var pool = Child(wave.gameObject, "LittleDrakkarPool");
            pool.transform.position = new Vector3(-24f, 0f);
            for (int i = 0; i < 2; i++)
            {
                var boat = Child(pool, "LittleDrakkar" + i);
                boat.transform.localPosition = new Vector3(0f, -3f + i * 2f);
                var jump = boat.AddComponent<JumpToPoint>();
                jump.jumpCurve = Curve();
                jump.landAnimationName = "Land";
                Landing(jump);
            }
            wave.jumpPoints = Child(wave.gameObject, "JumpPoints").transform;
            Child(wave.jumpPoints.gameObject, "Point0").transform.position = new Vector3(-4f, -2f);
            Child(wave.jumpPoints.gameObject, "Point1").transform.position = new Vector3(-3f, 1f);
            var land = Child(wave.gameObject, "LandPosition").transform;
            land.position = new Vector3(3f, 0f);
            wave.waves = new[]
            {
                Spawn(wave, "Viking_AxeMan", null), Spawn(wave, "Viking_ShieldMan", null), Spawn(wave, "Viking_TechnoExploder", land),
            };
        }

        static CombatInDrakkar.EnemySpawn Spawn(CombatInDrakkar wave, string enemy, Transform land)
        {
            var definition = Child(wave.gameObject, enemy).AddComponent<EnemyDefinition>();
            definition.spawnStrategy = SpawnDefinition.SpawnStrategy.CUSTOM;
            definition.pool = GameObject.Find("EnemyPools/" + enemy).GetComponent<EZObjectPool>();
            return new CombatInDrakkar.EnemySpawn { definition = definition, landPosition = land };
        }

        /// <summary>A pointer the player steps on: a trigger whose emitter tells the wave.</summary>
        static GameObject Pointer(CorridorWave wave, string name, Vector3 position)
        {
            var pointer = Child(wave.gameObject, name);
            pointer.transform.position = position;
            var box = pointer.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(1f, 2f);
            pointer.AddComponent<TriggerEmitter>();
            return pointer;
        }

        /// <summary>A jump to a point: its destination placed under the given parent (the ship, the scenario), where it moves with it.</summary>
        static JumpToPoint Jump(GameObject parent, string name, Transform destinationParent, Vector3 destination)
        {
            var jump = Child(parent, name).AddComponent<JumpToPoint>();
            jump.jumpCurve = Curve();
            jump.landAnimationName = "Land";
            jump.destinationPoint = new GameObject(name + "Destination").transform;
            jump.destinationPoint.SetParent(destinationParent);
            jump.destinationPoint.localPosition = destination;
            return jump;
        }

        /// <summary>An enemy's jump: it falls and lands with its own clips.</summary>
        static void Landing(JumpToPoint jump)
        {
            jump.jumpAnimationName = "Falling";
        }

        static AnimationCurve Curve() => new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 2f), new Keyframe(1f, 0f));

        static SpriteRenderer Sprite(GameObject parent, string name, Vector3 position)
        {
            var go = parent ? Child(parent, name) : new GameObject(name);
            go.transform.position = position;
            var renderer = go.AddComponent<SpriteRenderer>();
            renderer.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            return renderer;
        }
    }
}
