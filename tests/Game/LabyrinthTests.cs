/*
 * Plays the labyrinth from a new game by holding movement keys, then checks rooms, saves, the map
 * and the terminal round trip. Rooms is looked up on each access, so it finds the RoomSystem of
 * whichever labyrinth scene is loaded. SavedRooms reads the rooms save file as text, so the tests
 * compare the whole JSON, including the order of visitedRooms and completedRooms. EnterLabyrinth
 * starts the game like the RastRoom tests and then loads the Labyrinth scene. The final test uses
 * only the light status type, with no scene.
 */
using Game.Combat;
using Game.Combat.Common;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.Map;
using Game.Scenario.UberCity.Airs.Combat.Labyrinth.System;
using Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.CentralRoom;
using Services.Files;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Game.GameStart;
using Status = Game.Scenario.UberCity.AIRS.Combat.Labyrinth.System.CustomBehaviours.CentralRoom.CentralRoomCustomBehaviour.CurrentLightStatus;

namespace Tests.Game
{
    /// <summary>
    /// The labyrinth: doors and terminals used by standing at them, the rooms saved visited and
    /// completed, a room's fight, the map, a terminal's program opening its part of the big door on
    /// the way back.
    /// The map needs the director's pause state, which nothing builds yet: its test is skipped
    /// until then.
    /// </summary>
    public class LabyrinthTests
    {

        static RoomSystem Rooms => Object.FindObjectOfType<RoomSystem>();
        /// <summary>
        /// The JSON strings the tests compare against list rooms in the order they were visited or
        /// completed.
        /// </summary>
        static string SavedRooms => FileService.File.BinaryRead("Saves/Story/profile_1/AIRS/Labyrinth/_rooms.dat");

        static void Hold(KeyCode key, float seconds)
        {
            Input.Press(key);
            EngineLoop.Seconds(seconds);
            Input.Release(key);
            // Waits two frames after release rather than a fixed time, so any later wait in the
            // test counts from almost the moment the key is released.
            EngineLoop.Frames(2);
        }

        /// <summary>New Game, then the labyrinth, which starts in its central room.</summary>
        static void EnterLabyrinth()
        {
            NewDataPath();
            Run("MainMenu");
            EngineLoop.Seconds(2.6f);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(1.2f);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(2.5f);
            // Loaded straight over RastRoom after the new game. The first assertion of each test
            // shows the labyrinth starts with CentralRoom active.
            SceneManager.LoadScene("Labyrinth");
            EngineLoop.Seconds(1f);
        }

        [Fact]
        public void StandingAtADoorTakesThePlayerToTheLinkedRoomWhichIsSavedVisitedAndCompleted()
        {
            EnterLabyrinth();
            Assert.Equal("CentralRoom", Rooms.ActiveRoom.name);
            // After 3.6 s of walking right, the room is still CentralRoom 1 s later and is Room14
            // 2 s after that, so the change happens within that window.
            Hold(KeyCode.D, 3.6f);
            EngineLoop.Seconds(1f);
            Assert.Equal("CentralRoom", Rooms.ActiveRoom.name);
            EngineLoop.Seconds(2f);
            Assert.Equal("Room14", Rooms.ActiveRoom.name);
            // The player arrives at exactly (86, -5) in Room14.
            Assert.Equal(new Vector3(86f, -5f), SelectorsManager.Player.transform.position);
            // Room14 is saved completed as soon as it is entered, unlike Room5 below, whose fight
            // must be won first.
            Assert.Equal("{\"visitedRooms\":[\"CentralRoom\",\"Room14\"],\"completedRooms\":[\"CentralRoom\",\"Room14\"]}", SavedRooms);
        }

        /// <summary>
        /// Room5's robots come and fight as it is entered, its doors shut until they are defeated;
        /// then it is saved completed, and entered again it has no fight.
        /// </summary>
        [Fact]
        public void ARoomsRobotsFightOnEntryAndDefeatingThemCompletesItSoTheNextEntryHasNoFight()
        {
            EnterLabyrinth();
            // Walking left for 3.6 s leads to Room5.
            Hold(KeyCode.A, 3.6f);
            EngineLoop.Seconds(3f);
            var room = Rooms.ActiveRoom;
            Assert.Equal("Room5", room.name);
            // Both of Room5's robots are active and every door refuses to open. The save lists
            // Room5 as visited but not yet completed.
            Assert.Equal(2, room.enemyDefinitions.Length);
            Assert.All(room.enemyDefinitions, robot => Assert.True(robot.IsActive));
            Assert.All(room.doors, door => Assert.False(door.CanBeOpened));
            Assert.Equal("{\"visitedRooms\":[\"CentralRoom\",\"Room5\"],\"completedRooms\":[\"CentralRoom\"]}", SavedRooms);
            // Every robot takes the game's huge damage. The 4 s wait that follows covers their
            // defeat and the save.
            foreach (var robot in room.enemyDefinitions)
                robot.instance.CombatFsm.Selector.HitReceiver.Hit(HitDescriptor.HugeDamage(AttackRegistry.GenerateAttackId("Test"), 1, SelectorsManager.Player.transform));
            EngineLoop.Seconds(4f);
            Assert.Equal("{\"visitedRooms\":[\"CentralRoom\",\"Room5\"],\"completedRooms\":[\"CentralRoom\",\"Room5\"]}", SavedRooms);
            Assert.All(room.doors, door => Assert.True(door.CanBeOpened));
            // The way back: right for 3 s, then a short left step to stand at the door into
            // CentralRoom.
            Hold(KeyCode.D, 3f);
            Hold(KeyCode.A, 0.3f);
            EngineLoop.Seconds(3f);
            Assert.Equal("CentralRoom", Rooms.ActiveRoom.name);
            // Left again for 0.8 s re-enters Room5, where no robot is active and the doors stay
            // open.
            Hold(KeyCode.A, 0.8f);
            EngineLoop.Seconds(3f);
            Assert.Equal("Room5", Rooms.ActiveRoom.name);
            Assert.All(room.enemyDefinitions, robot => Assert.False(robot.IsActive));
            Assert.All(room.doors, door => Assert.True(door.CanBeOpened));
        }

        [Fact]
        public void TheMapKeyAndTheMapItemShowTheVisitedRoomsAndTheKeyHidesThem()
        {
            EnterLabyrinth();
            // The true argument finds the map while it is hidden and inactive.
            var map = Object.FindObjectOfType<LabyrinthMap>(true);
            Tap(KeyCode.M);
            Assert.True(map.IsVisible);
            // GameObject.Find returns only active objects. CentralRoom, which has been visited, is
            // shown, while unvisited Room5 is either absent or inactive.
            Assert.True(GameObject.Find("LabyrinthMap/Mask/Rooms/CentralRoom").activeSelf);
            Assert.Null(GameObject.Find("LabyrinthMap/Mask/Rooms/Room5"));
            EngineLoop.Seconds(0.5f);
            Tap(KeyCode.M);
            EngineLoop.Seconds(0.5f);
            Assert.False(map.IsVisible);
            // The labyrinth map item's custom behaviour reports success and shows the map again.
            Assert.True(SelectorsManager.customInventoryBehaviours.ExecuteCustomBehaviourForInventoryItem("inv_labyrinth_map", null));
            Assert.True(map.IsVisible);
        }

        [Fact]
        public void ATerminalsProgramOpensItsPartOfTheBigDoorAndRoom33sPlatformOnTheWayBack()
        {
            EnterLabyrinth();
            // Right twice, with room changes between, reaches Room33, whose Platform is not yet
            // active.
            Hold(KeyCode.D, 3.6f);
            EngineLoop.Seconds(3f);
            Hold(KeyCode.D, 6.5f);
            EngineLoop.Seconds(3f);
            Assert.Equal("Room33", Rooms.ActiveRoom.name);
            Assert.False(GameObject.Find("LabyrinthSystem/Rooms/Room33/Platform"));
            Hold(KeyCode.D, 2.8f);
            // Walking right and then up into the terminal loads the Terminal scene.
            Hold(KeyCode.W, 1.2f);
            EngineLoop.Seconds(6f);
            Assert.Equal("Terminal", SceneManager.GetActiveScene().name);
            // In the terminal, RightArrow and Return run the program, and the next Return closes
            // the terminal, which returns to Room33.
            Tap(KeyCode.RightArrow, KeyCode.Return);
            EngineLoop.Seconds(1f);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(1f);
            Assert.Equal("Room33", Rooms.ActiveRoom.name);
            // On return the platform is active and the camera is in its Managed state. After 5 s
            // the central room's red light is on and the camera follows the character again.
            Assert.True(GameObject.Find("LabyrinthSystem/Rooms/Room33/Platform"));
            Assert.Equal("Managed", SelectorsManager.CameraStatesManager.currentStateName);
            EngineLoop.Seconds(5f);
            Assert.True(Object.FindObjectOfType<CentralRoomCustomBehaviour>(true).redLight.activeSelf);
            Assert.Equal("FollowingGameCharacterState", SelectorsManager.CameraStatesManager.currentStateName);
        }

        /// <summary>
        /// The rule the way back rests on: only the lights that differ from before the terminal
        /// count, the first of them (purple, blue, yellow, red) animates, and all four open the door.
        /// </summary>
        [Fact]
        public void OnlyTheNewlyLitLightAnimatesAndAllFourCompleteTheDoor()
        {
            var before = new Status(true, false, false, true);
            // Lights are given in the order purple, blue, yellow, red. Comparing (on, off, off,
            // on) with (on, off, on, on) leaves only yellow.
            var changes = before.GetChangesFrom(new Status(true, false, true, true));
            Assert.Equal(new Status(false, false, true, false), changes);
            // A status compared with itself has no changes, so no light animates.
            Assert.False(before.GetChangesFrom(before).IsAnyLightActive());
            // Three lights on are not complete, while all four are.
            Assert.False(new Status(true, false, true, true).IsComplete());
            Assert.True(new Status(true, true, true, true).IsComplete());
        }
    }
}
