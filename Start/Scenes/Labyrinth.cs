using System.Linq;
using EZObjectPools;
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using Game.Combat.Common.Scripts.TriggerDelegation;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System.CustomBehaviours;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.CentralRoom;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.Inventory;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.Room33;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.Room39;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.Room5;
using Game.Scripts.Camera.FreeCameraLimits;
using Game.Scripts.Components;
using Start.Prefabs;
using Start.Prefabs.Labyrinth;
using Start.Prefabs.Terminal;
using UnityEngine;
using static Start.Prefabs.Labyrinth.LabyrinthParts;
using static Start.Scenes.Logo;

namespace Start.Scenes
{
    /// <summary>
    /// The AIRS labyrinth, a combat scene of rooms in a row, 100 apart: Room5, the CentralRoom
    /// (where it starts), Room14, Room33 and Room39, each door linked to the next room's. Room5,
    /// Room14, Room39 and Room33 each hold a terminal (LabyrinthTerminal01 to 04) whose program
    /// opens a part of the central room's big door: its light (purple, blue, yellow, red) is a
    /// story object of the terminal's story step, and the entrance that loads the boss shows once
    /// the door has opened. The labyrinth's system and room system, the map, the combat bar and
    /// the map tip, the free camera limits it sets per room, and the labyrinth map item's
    /// behaviour. Room5 holds two AIRS robots from the pools, its fight as it is entered; the
    /// other rooms hold no enemies, so each is explored, not fought.
    /// </summary>
    public static class Labyrinth
    {
        public static void Register()
        {
            EngineLoop.AddScene("Labyrinth", () =>
            {
                Gameplay.Root();
                Rast.Build(Vector3.zero);
                Arena.Parameters();
                CombatPools.Build(Enemy.Prefab(AirsRobots.Hacksaw(Vector3.zero)), Enemy.Prefab(AirsRobots.Wrestler(Vector3.zero)));
                Build();
            });
        }

        static void Build()
        {
            Child(GameObject.Find("CameraGroup/CameraStatesManager/States"), "Managed").AddComponent<Game.Scripts.Camera.StateMachine.Managed>();
            var limits = Child(new GameObject("Scenario"), "FreeCameraLimits");
            foreach (var side in new[] { "Left", "Right", "Top", "Bottom" }) Child(limits, side);
            limits.AddComponent<StaticLimits>();

            var labyrinth = new GameObject("LabyrinthSystem");
            // The labyrinth's Start first: entering the first room puts the player in combat, so
            // the room system's Start, giving him the run's life, finds the combat machine on
            // for its blink (RastCombat.OnLifeRecovered).
            var system = labyrinth.AddComponent<LabyrinthSystem>();
            var roomSystem = labyrinth.AddComponent<RoomSystem>();
            var rooms = Child(labyrinth, "Rooms");
            var room5 = Room(rooms, "Room5", -100f);
            var central = Room(rooms, "CentralRoom", 0f);
            var room14 = Room(rooms, "Room14", 100f);
            var room33 = Room(rooms, "Room33", 200f);
            var room39 = Room(rooms, "Room39", 300f);
            var doors = new[] { Door(central, false), Door(central, true), Door(room14, true), Door(room33, true) };
            doors = doors.Concat(new[] { Door(room5, true, doors[0]), Door(room14, false, doors[1]), Door(room33, false, doors[2]), Door(room39, false, doors[3]) }).ToArray();

            var contents = TerminalContents.Index().contents;
            Computer(room5, contents[2], system);
            Computer(room14, contents[3], system);
            Computer(room39, contents[4], system);
            Computer(room33, contents[5], system);
            var room5Behaviour = room5.gameObject.AddComponent<Room5CustomBehaviour>();
            room5Behaviour.leftTurretMoves = room5Behaviour.rightTurretMove = new Transform[0];
            Enemies(room5, ("AIRS_Hacksaw", -10f, -5f), ("AIRS_Wrestler", -6f, -2f));
            Room14(room14, roomSystem);
            Room33(room33);
            Room39(room39, roomSystem);
            var centralBehaviour = Central(central);
            Set(system, "_centralRoomCustomBehaviour", centralBehaviour);
            system.transitionsCamera = Child(labyrinth, "TransitionsCamera").AddComponent<Camera>();
            system.transitionsCamera.enabled = false;

            roomSystem.combatMusic = new AK.Wwise.Event("MUS_Labyrinth_Combat");
            roomSystem.explorationMusic = new AK.Wwise.Event("MUS_Labyrinth_Exploration");
            roomSystem.playerLifeBar = LabyrinthHud.LifeBar();
            roomSystem.mapKeyPadSetter = LabyrinthHud.MapTip();
            roomSystem.mapTipUi = roomSystem.mapKeyPadSetter.transform.parent.gameObject;
            LabyrinthMapView.Build(roomSystem, new[] { room5, central, room14, room33, room39 }, doors);
            Child(GameObject.Find("CustomInventoryBehaviours"), "LabyrinthMap").AddComponent<MapItemCustomBehaviour>()._labyrinthSystem = system;
        }

        /// <summary>
        /// The room's fight: under its "Enemies" an EnemyDefinition for each robot (of its pool
        /// under "EnemyPools", at its place in the room), that comes and fights as the room is
        /// entered uncompleted.
        /// </summary>
        static void Enemies(Room room, params (string pool, float x, float y)[] robots)
        {
            var enemies = Child(room.gameObject, "Enemies");
            foreach (var robot in robots)
            {
                var definition = Child(enemies, robot.pool).AddComponent<EnemyDefinition>();
                definition.transform.localPosition = new Vector3(robot.x, robot.y);
                definition.pool = GameObject.Find("EnemyPools/" + robot.pool).GetComponent<EZObjectPool>();
            }
        }

        /// <summary>Room14: the glass over its right side and the fake enemies seen through it from the left.</summary>
        static void Room14(Room room, RoomSystem roomSystem)
        {
            Child(Child(room.gameObject, "Glass"), "Sprite").AddComponent<SpriteRenderer>();
            Child(room.gameObject, "FakeEnemies").SetActive(false);
            room.gameObject.AddComponent<Room14CustomBehaviour>().roomSystem = roomSystem;
        }

        /// <summary>Room33: the platform, or the cliff in its place before its terminal's step 2, and the three row triggers.</summary>
        static void Room33(Room room)
        {
            var behaviour = room.gameObject.AddComponent<Room33CustomBehaviour>();
            behaviour.platform = Child(room.gameObject, "Platform");
            behaviour.cliffInThePlatform = Child(room.gameObject, "Cliff");
            behaviour.row1Trigger = Child(room.gameObject, "Row1").AddComponent<TriggerEmitter>();
            behaviour.row2Trigger = Child(room.gameObject, "Row2").AddComponent<TriggerEmitter>();
            behaviour.lastRowTrigger = Child(room.gameObject, "LastRow").AddComponent<TriggerEmitter>();
        }

        /// <summary>Room39: the conveyor belts' room, whose mines spawn at its right side until the player passes its limit, and the feet that set them off, out of the player's way.</summary>
        static void Room39(Room room, RoomSystem roomSystem)
        {
            var elements = Child(room.gameObject, "Elements");
            Child(elements, "InitialMines");
            Child(elements, "ConveyorBelts");
            var mine = CombatElements.Mine(Vector3.zero, false).gameObject;
            var pool = Child(elements, "Pool").AddComponent<EZObjectPool>();
            pool.Template = mine;
            pool.PoolSize = 3;
            EngineLoop.AddResource("Labyrinth/Mine", mine);
            var behaviour = room.gameObject.AddComponent<Room39CustomBehaviour>();
            behaviour.minesSpawnPoints = new[] { Point(room.gameObject, "MinesSpawn", 15f, -5f) };
            behaviour.limitPointToNotSpawnMines = Point(room.gameObject, "MinesLimit", -10f, 0f);
            var exploder = Point(room.gameObject, "MinesExploder", -15f, 8f).gameObject;
            exploder.AddComponent<BoxCollider2D>().isTrigger = true;
            behaviour.minesExploder = exploder.AddComponent<Feet>();
            behaviour.roomSystem = roomSystem;
        }

        /// <summary>
        /// The central room: the big door (its closed door's "Open" clip, and its entrance, shown
        /// at the step "terminal_labyrinth_central_door" 2, that loads the boss), the four lights,
        /// each shown from its terminal's step 2, and the camera's place for the door's cinematic.
        /// </summary>
        static CentralRoomCustomBehaviour Central(Room room)
        {
            var bossDoor = Child(Child(room.gameObject, "Doors"), "Boss_Door");
            bossDoor.transform.localPosition = new Vector3(0f, -1f);
            var closed = Child(bossDoor, "ClosedDoor");
            closed.AddComponent<SpriteRenderer>();
            var open = Rast.Animations("Open");
            open.animations[0].loopSettings.loopType = Game.Scripts.Components.SpriteAnimations.SpriteAnimator.LoopSettings.LoopType.Once;
            closed.AddComponent<Game.Scripts.Components.SpriteAnimations.SpriteAnimator>().collection = open;
            var entrance = Child(bossDoor, "Entrance");
            HoldToUse(entrance);
            entrance.AddComponent<BigDoor>();
            Point(room.gameObject, "CinematicPosition", 0f, 3f);
            var behaviour = room.gameObject.AddComponent<CentralRoomCustomBehaviour>();
            behaviour.openDoorPartSound = new AK.Wwise.Event("SFX_Labyrinth_DoorPart");
            behaviour.openedAllPartsSound = new AK.Wwise.Event("SFX_Labyrinth_AllParts");
            behaviour.openCentralDoorSound = new AK.Wwise.Event("SFX_Labyrinth_CentralDoor");
            var lights = Child(room.gameObject, "Lights");
            behaviour.purpleLight = Light(lights, "Purple", "terminal_labyrinth_01");
            behaviour.blueLight = Light(lights, "Blue", "terminal_labyrinth_02");
            behaviour.yellowLight = Light(lights, "Yellow", "terminal_labyrinth_03");
            behaviour.redLight = Light(lights, "Red", "terminal_labyrinth_04");
            Story(entrance, "terminal_labyrinth_central_door");
            return behaviour;
        }

        static GameObject Light(GameObject lights, string name, string storyLine)
        {
            var light = Child(lights, name);
            light.AddComponent<SpriteRenderer>();
            Story(light, storyLine);
            return light;
        }

        /// <summary>Makes the object a story object shown from the story line's step 2 on.</summary>
        static void Story(GameObject shown, string storyLine)
        {
            shown.SetActive(false);
            var manager = Object.FindObjectOfType<StoryStepManager>();
            manager.storyObjects = manager.storyObjects.Append(new StoryObject { myObject = shown, storyLine = storyLine, minValue = 2, maxValue = 9 }).ToArray();
        }
    }
}
