using Assets.Game.Combat.Common.Scripts.CombatCorridorFlow;
using EZObjectPools;
using Game.Combat;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.CombatCorridorFlow.MinionSpawner;
using Game.Combat.Common.Scripts.TriggerDelegation;
using Game.Combat.Enemy.Shooter;
using Game.Combat.Player.Scripts.AutoHandled.Generic;
using Game.NonPlayableCharacters._50N1.Combat;
using Game.NonPlayableCharacters.BW_Gemelier.Scripts;
using Game.Scenario.UberCity.BlackWarriorsCombat.BackgroundCombat;
using Game.Scenario.UberCity.BlackWarriorsCombat.EndPart;
using Game.Scenario.UberCity.BlackWarriorsCombat.FlywingShiptsInBackground;
using Game.Scenario.UberCity.BlackWarriorsCombat.RollerShuttler;
using Game.Scenario.UberCity.BlackWarriorsCombat.Scripts;
using Game.Scripts.Camera.CommonHandledStates;
using Game.Scripts.Components.SpriteAnimations;
using NonPlayableCharacters.BW_Bully;
using Start.Prefabs;
using UnityEngine;
using UnityEngine.Events;
using static Start.Scenes.Logo;
using Moment = Game.Combat.Common.Scripts.CombatCorridorFlow.SpawnDefinition.SpawnMoment;

namespace Start.Scenes
{
    /// <summary>
    /// The Black Warriors' entrance, a combat corridor: the player and 50N1 against the Black
    /// Warriors (the bully bald, masked and armoured, the shooter, the tank normal and armoured,
    /// the Gemeliers, in the minion spawner's pools); a turret shooter stands to the right and a
    /// biker charges across. The entrance: a bully, then a shooter out of an alley and a bully out
    /// of a manhole; the roller shutter opens on a tank; the stairs: two armoured bullies run to their places and
    /// speak; the bridge (its parallax): the end part sets Black Warriors and allies fighting, 50N1
    /// jumps in, the spawner's minions run to their places and fight until Rast reaches the
    /// bridge's end, and the level's end loads
    /// BlackWarriorsBuilding. 50N1 speaks at three marks on the way.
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
                var spawner = Spawner.Build(2, false, Bully.Prefab(), Bully.Prefab(BW_BullyFSM.Type.Black), Bully.Prefab(BW_BullyFSM.Type.Armored),
                    Enemy.Prefab(BlackWarriors.Shooter(Vector3.zero)), Enemy.Prefab(BlackWarriors.Shooter(Vector3.zero, ShooterEnemy.Mode.Normal, true)),
                    Enemy.Prefab(BlackWarriors.Tank(Vector3.zero)), Enemy.Prefab(BlackWarriors.Tank(Vector3.zero, true)),
                    Enemy.Prefab(BlackWarriors.Gemelier(Vector3.zero)), Enemy.Prefab(BlackWarriors.Gemelier(Vector3.zero, BWGemelierCombatFsm.Type.Poisoner)));
                // The biker starts 5 beyond the screen's edge, which stands at x 20 at the most here,
                // and rides in to 1 beyond it: the right scenery stands past its start.
                GameObject.Find("RightScenery").transform.position = new Vector3(26f, 0f);
                Enemy.Place(BlackWarriors.Shooter(Vector3.zero, ShooterEnemy.Mode.Turret), new Vector3(9f, 2f));
                Enemy.Place(BlackWarriors.Biker(Vector3.zero), new Vector3(12f, -3f));
                var sony = Enemy.Place(Ally50N1.Build(Vector3.zero), new Vector3(-8f, 2f));
                Level(spawner, sony.transform.parent.gameObject);
                Background();
            });
        }

        /// <summary>
        /// Behind the street: two Black Warriors running across, one each way, and a flying ship sent
        /// across the sky from its start to its end, again each time it is gone.
        /// </summary>
        static void Background()
        {
            var runners = new GameObject("BackgroundCombat");
            foreach (var (position, facing) in new[] { (new Vector3(-15f, 7f), 1f), (new Vector3(15f, 8f), -1f) })
            {
                var runner = Child(runners, "NpcRunning");
                runner.transform.localPosition = position;
                runner.transform.localScale = new Vector3(facing, 1f, 1f);
                var animator = runner.AddComponent<SpriteAnimator>();
                animator.spriteRenderer = RastFighting.Renderer(runner);
                animator.collection = Clips.Collection(Clips.Loop("Run"));
                runner.AddComponent<NpcsRunning>().distanceToBrowse = 30f;
            }
            var ships = new GameObject("FlywingShipsInBackground");
            ships.transform.position = new Vector3(0f, 10f);
            Child(ships, "Start").transform.position = new Vector3(-25f, 10f);
            Child(ships, "End").transform.position = new Vector3(25f, 10f);
            // The ship waits past the end, where it turns off at once, for its first trip.
            var ship = Child(ships, "FlywingShip");
            ship.transform.position = new Vector3(26f, 10f);
            RastFighting.Renderer(ship);
            ship.AddComponent<FlywingShip>().shipSprites = new Sprite[1];
            ships.AddComponent<FlywingShipsInBackground>();
        }

        static void Level(MinionSpawner spawner, GameObject sony)
        {
            // The level's marks and the bridge's end know the player by his feet's tag.
            GameObject.Find("Rast/Feet").tag = "Feet";
            // The stairs' wave hands the camera to its pan.
            Child(GameObject.Find("CameraGroup/CameraStatesManager/States"), "Managed").AddComponent<Game.Scripts.Camera.StateMachine.Managed>();
            var bald = Pool(spawner, 0);
            var armored = Pool(spawner, 2);
            // The level's waves take more bullies than the spawner's two: the dead stay down.
            bald.PoolSize = 5;
            armored.PoolSize = 4;
            var flow = Corridor.Build();

            var entrance = Corridor.Block<TransitionCorridorBlock>(flow, "Entrance", new Vector2(-20f, 6f), new Vector2(20f, -6f));
            var first = Corridor.Fight(entrance, "Street");
            Corridor.Enemy(first, bald, new Vector3(4f, 0f), Moment.WHEN_FIGHT_STARTS);
            Corridor.Alley(first, Pool(spawner, 3), new Vector3(5f, 5f), new Vector3(7f, 5f), Moment.BASED_ON_DEFEATED_ENEMIES, 1, new Vector3(6f, -1f));
            var manhole = Point<ManholeSpawnPoint>(first, "Manhole", new Vector3(0f, -3f), Moment.BASED_ON_DEFEATED_ENEMIES, 2, bald, new Vector3(1f, -2f));
            manhole.manholeTr = Animated(manhole.gameObject, "Lid").transform;
            manhole.delay = 0.5f;

            var shutters = Corridor.Wave<FirstWave>(entrance, "Shutters");
            shutters.waveToDisableEnemies = first;
            shutters.enemies = new EnemyDefinition[0];
            shutters._spawnDefinitions = new SpawnDefinition[0];
            var shutter = Point<RollerShuttlerSpawnPoint>(shutters, "RollerShutter", new Vector3(8f, 4f), Moment.WHEN_FIGHT_STARTS, 0, Pool(spawner, 5), new Vector3(8f, 0f));
            shutter.rollerTr = Child(shutter.gameObject, "Roller").transform;
            Animated(shutter.rollerTr.gameObject, "Sprite");
            Child(shutter.rollerTr.gameObject, "LeftLimit").transform.position = new Vector3(7f, 4f);
            Child(shutter.rollerTr.gameObject, "RightLimit").transform.position = new Vector3(9f, 4f);
            shutter.spawnDelay = 0.5f;

            // The stairs' wave pans the camera over to the stage's place at x 214.68: the block reaches it.
            var stairsBlock = Corridor.Block<TransitionCorridorBlock>(flow, "Stairs", new Vector2(-20f, 6f), new Vector2(235f, -6f));
            stairsBlock.isCheckpoint = true;
            var stairs = Corridor.Wave<StairsBlockWave1>(stairsBlock, "StairsBlockWave1");
            stairs.enemies = new EnemyDefinition[0];
            stairs._spawnDefinitions = new SpawnDefinition[0];
            stairs.sonyCombatFsm = sony.GetComponentInChildren<SonyCombatFsm>();
            stairs.moveCameraToPosition = Child(stairs.gameObject, "MoveCamera").AddComponent<MoveToPosition>();
            stairs.moveCameraToPosition.targetPosition = Child(stairs.gameObject, "CameraTarget").transform;
            stairs.moveCameraToPosition.onReachTargetCallback = Callback(stairs.OnCameraReachTargetPosition);
            stairs.movementHandlers = new CharacterRunToPositionHandler[2];
            for (int i = 0; i < 2; i++)
            {
                Corridor.Enemy(stairs, armored, new Vector3(12f, 4f - i * 4f), Moment.WHEN_FIGHT_STARTS);
                stairs.movementHandlers[i] = RunTo(stairs.gameObject, new Vector3(6f, 2f - i * 4f), stairs.OnEnemyReachedPoint);
            }

            var bridge = Corridor.Block<TransitionCorridorBlock>(flow, "Bridge", new Vector2(-20f, 6f), new Vector2(20f, -6f));
            var parallax = new GameObject("BridgeParallax").AddComponent<BridgeParallax>();
            parallax.frontCitiesTr = Child(parallax.gameObject, "FrontCities").transform;
            parallax.backgroundTr = Child(parallax.gameObject, "Background").transform;
            // Rast stops on the bridge a moment; the end part, which finds its fighters as it wakes
            // with the block, is prepared after.
            Corridor.Wave<WaitSecondsWave>(bridge, "OnTheBridge").secondsToWait = 0.5f;
            EndPart(bridge, spawner);
            var last = Corridor.Wave<LastWave>(bridge, "LastWave");
            last.enemies = new EnemyDefinition[0];
            last._spawnDefinitions = new SpawnDefinition[0];
            var finished = flow.AddComponent<BW_Combat_Scene_Finished>();
            finished.sonyGameObject = sony;
            finished.triggerEmitters = new[]
            {
                Mark(flow, "50n1Dialog1", new Vector3(-3f, 0f)), Mark(flow, "50n1Dialog2", new Vector3(2f, 0f)), Mark(flow, "50n1Dialog3", new Vector3(10f, 0f)),
            };
            last.director = finished;
            last.sonyCombatFsm = stairs.sonyCombatFsm as SonyCombatFsm;
            last.minionSpawner = spawner;
            last.pointSelector = Mark(last.gameObject, "BridgeEnd", new Vector3(16f, 0f)).gameObject;
            var jump = Child(last.gameObject, "SonyJump").AddComponent<JumpToPoint>();
            jump.jumpAnimationName = "Jump_Perform";
            jump.landAnimationName = "Jump_Land";
            jump.jumpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 3f), new Keyframe(1f, 0f));
            jump.destinationPoint = Child(jump.gameObject, "Destination").transform;
            jump.destinationPoint.position = new Vector3(-4f, 1f);
            last.movementHandlers = new CharacterRunToPositionHandler[2];
            for (int i = 0; i < 2; i++)
            {
                last.movementHandlers[i] = RunTo(last.gameObject, new Vector3(4f + i * 2f, 2f - i * 4f), last.OnEnemyReachedPosition);
            }
            flow.AddComponent<CombatCorridorFlow>();
        }

        /// <summary>
        /// The level's end part on the bridge: Black Warriors ("Npcs": two bald bullies and a masked
        /// one) and allies ("Allies": the Iron Pin-Ups' bat girl and boxer, on the player's team),
        /// copies of what its pools hold. Its Animator's "EnemiesAppear" calls the wave's methods:
        /// the enemies run (0.2 s) and stand (1.5 s), the allies show and run (2 s) and stand (3.5 s),
        /// and at 4.5 s both sides fight; from then on each death brings one of its side from its
        /// pools, running in from the left edge.
        /// </summary>
        static void EndPart(CorridorBlock bridge, MinionSpawner spawner)
        {
            var part = Corridor.Wave<BW_Combat_EndPartCinematic>(bridge, "EndPart");
            part.enemies = new EnemyDefinition[0];
            part._spawnDefinitions = new SpawnDefinition[0];
            // Its default state shows nothing; the wave plays the run-in.
            part.gameObject.AddComponent<Animator>().runtimeAnimatorController = Controller(Clip("Empty", 1f), Clip("EnemiesAppear", 5f,
                (0.2f, "PlayEnemiesRunAnimation"), (1.5f, "PlayEnemiesIdleAnimation"), (2f, "PlayAlliesRunAnimation"),
                (3.5f, "PlayAlliesIdleAnimation"), (4.5f, "AnimationFinished")));
            var pools = GameObject.Find("EnemyPools");
            var enemies = new[] { Pool(spawner, 0).Template, Pool(spawner, 1).Template };
            var allies = new[] { Enemy.Prefab(IronPinUps.BatGirl(Vector3.zero)), Enemy.Prefab(IronPinUps.Boxer(Vector3.zero)) };
            part.enemiesPools = System.Array.ConvertAll(enemies, e => CombatPools.Pool(pools, "EndPart" + e.name, e, 3));
            part.alliesPools = System.Array.ConvertAll(allies, a => CombatPools.Pool(pools, "EndPart" + a.name, a, 3));
            part.enemiesSpawnPoints = new[] { Child(part.gameObject, "EnemySpawn").transform };
            part.alliesSpawnPoints = new[] { Child(part.gameObject, "AllySpawn").transform };
            part.enemiesSpawnPoints[0].position = new Vector3(-19f, 2f);
            part.alliesSpawnPoints[0].position = new Vector3(-19f, -2f);

            var npcs = Child(part.gameObject, "Npcs").transform;
            foreach (var (template, at) in new[] { (enemies[0], new Vector3(12f, 3f)), (enemies[1], new Vector3(14f, 0f)), (enemies[0], new Vector3(12f, -3f)) })
            {
                Object.Instantiate(template, at, Quaternion.identity, npcs);
            }
            var group = Child(part.gameObject, "Allies").transform;
            foreach (var (template, at) in new[] { (allies[0], new Vector3(2f, 3f)), (allies[1], new Vector3(2f, -3f)) })
            {
                var ally = Object.Instantiate(template, at, Quaternion.identity, group);
                ally.GetComponent<GameCharacter>().combatTeam = Team.Player;
                ally.GetComponentInChildren<HitReceiver>().team = Team.Player;
            }
        }

        /// <summary>The pool of the spawner's nth enemy.</summary>
        static EZObjectPool Pool(MinionSpawner spawner, int index)
        {
            return spawner.transform.GetChild(index).GetComponent<EnemyDefinition>().pool;
        }

        /// <summary>A spawn point of the wave's (a manhole, a roller shutter) with its enemies, each standing at its place.</summary>
        static T Point<T>(CombatWave wave, string name, Vector3 position, Moment moment, int afterDefeated, EZObjectPool pool, params Vector3[] enemies) where T : SpawnPoint
        {
            var point = Child(wave.gameObject, name).AddComponent<T>();
            point.transform.position = position;
            point.spawnMoment = moment;
            point.appearWhenDefeatedCountEqualOrMore = afterDefeated;
            var group = Child(point.gameObject, CorridorBlock.ENEMIES_NAME);
            point.enemies = new SpawnDefinition[enemies.Length];
            for (int i = 0; i < enemies.Length; i++)
            {
                var enemy = Child(group, "Enemy").AddComponent<EnemyDefinition>();
                enemy.transform.position = enemies[i];
                enemy.pool = pool;
                point.enemies[i] = enemy;
            }
            var definitions = new SpawnDefinition[wave._spawnDefinitions.Length + 1];
            wave._spawnDefinitions.CopyTo(definitions, 0);
            definitions[definitions.Length - 1] = point;
            wave._spawnDefinitions = definitions;
            return point;
        }

        /// <summary>What opens and closes (a manhole's lid, a roller shutter's sprite): its animator with the two clips.</summary>
        static SpriteAnimator Animated(GameObject parent, string name)
        {
            var sprite = Child(parent, name);
            var animator = sprite.AddComponent<SpriteAnimator>();
            animator.spriteRenderer = RastFighting.Renderer(sprite);
            animator.collection = Clips.Collection(Clips.Once("Open", 3), Clips.Once("Close", 3));
            return animator;
        }

        /// <summary>A run to a place, telling the wave when the runner is there.</summary>
        static CharacterRunToPositionHandler RunTo(GameObject wave, Vector3 position, UnityAction reached)
        {
            var handler = Child(wave, "RunTo").AddComponent<CharacterRunToPositionHandler>();
            handler.pointToReach = Child(handler.gameObject, "Point").transform;
            handler.pointToReach.position = position;
            handler.onReachedPointCallback = Callback(reached);
            return handler;
        }

        static UnityEvent Callback(UnityAction action)
        {
            var callback = new UnityEvent();
            callback.AddListener(action);
            return callback;
        }

        /// <summary>A mark the player's feet step on: a trigger whose emitter tells its delegate.</summary>
        static TriggerEmitter Mark(GameObject parent, string name, Vector3 position)
        {
            var mark = Child(parent, name);
            mark.transform.position = position;
            var box = mark.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(1f, 12f);
            return mark.AddComponent<TriggerEmitter>();
        }
    }
}
