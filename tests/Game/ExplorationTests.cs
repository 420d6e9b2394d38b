/*
 * Plays RastRoom and the Hall the way a player would, through the main menu. FirstEntry confirms
 * the menu's first entry, which is New Game after NewDataPath and Continue once a save exists, and
 * Hold walks by keeping a key down for a set time. Assertions read the live state through
 * SelectorsManager, while Saved reads profile 1 back from disk into
 * GeneralSettings.currentGameStatus. Walked positions settle only approximately, so position
 * checks compare with Near, a tolerance comparer. The last test builds a StoryStepManager on its
 * own and fills in the status by hand.
 */
using System.Collections.Generic;
using Game.Player;
using Game.Scene;
using Outriders.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Game.GameStart;

namespace Tests.Game
{
    /// <summary>RastRoom and the hall from New Game: the director's start, the camera states, story steps, saving and Continue, the doors.</summary>
    public class ExplorationTests
    {
        static Transform Player => Object.FindObjectOfType<PlayerStatesMachine>().transform;
        static Vector3 Camera => SelectorsManager.CameraGroup.Position;
        /// <summary>
        /// This comparer is shared by every position assertion: vectors count as equal when they
        /// are less than 0.001 apart.
        /// </summary>
        static readonly Vector3Comparer Near = new Vector3Comparer();
        static string CameraState => SelectorsManager.CameraStatesManager.currentStateName;

        /// <summary>Opens the main menu and picks its first entry: New Game in a fresh data folder, else Continue; answers the entry's name.</summary>
        static string FirstEntry()
        {
            // The menu gets 2.6 s before the first Return. After 1.2 s an entry is selected, and
            // its name is read before the second Return confirms it. The scene then gets 2.5 s to
            // load.
            Run("MainMenu");
            EngineLoop.Seconds(2.6f);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(1.2f);
            var entry = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
            Tap(KeyCode.Return);
            EngineLoop.Seconds(2.5f);
            return entry;
        }

        static void NewGame()
        {
            // A fresh data folder holds no save, so FirstEntry picks New Game.
            NewDataPath();
            FirstEntry();
        }

        static void Hold(KeyCode key, float seconds)
        {
            Input.Press(key);
            EngineLoop.Seconds(seconds);
            Input.Release(key);
            // Two frames after the release let the release take effect before the caller asserts.
            EngineLoop.Frames(2);
        }

        static CurrentGameStatus Saved()
        {
            // Loading profile 1 replaces the live status with what is on disk, so callers check
            // what was saved rather than what is held in memory.
            SaveLoadManager.LoadFromProfile(1);
            return GeneralSettings.currentGameStatus;
        }

        [Fact]
        public void NewGameStartsTheRoomInExplorationAfterAnAutosave()
        {
            NewDataPath();
            Assert.Equal("NewGame", FirstEntry());
            Assert.Equal("RastRoom", SceneManager.GetActiveScene().name);
            Assert.True(SelectorsManager.GameDirector.isPlayingExplorationState());
            Assert.True(SelectorsManager.Player.IsExploring);
            // The autosave already names RastRoom, so New Game has saved once the room is entered.
            Assert.Equal("RastRoom", Saved().active_scene);
        }

        [Fact]
        public void TheCameraFollowsTheSensorsHoldsAtTheWindowAndFollowsThePlayerOnTheRug()
        {
            NewGame();
            var sensors = new List<string>();
            // Records the name of each camera sensor the player passes, in order.
            EventQueue.instance.AddListener("CameraPositionSensor", e => sensors.Add(((Transform)e.data).name));
            // Walking right for 0.9 s passes CameraLeft and then CameraRight, and 2.5 s later the
            // camera rests at (6, 0). The next steps are: left for 2 s reaches the window and its
            // fixed state at (-6, 2); right for 1 s returns to the sensor state; down onto the rug
            // starts the following state.
            Hold(KeyCode.D, 0.9f);
            EngineLoop.Seconds(2.5f);
            Assert.Equal(new[] { "CameraLeft", "CameraRight" }, sensors);
            Assert.Equal(new Vector3(6f, 0f), Camera);
            Hold(KeyCode.A, 2f);
            Assert.Equal("FixedPositionState", CameraState);
            Assert.Equal(new Vector3(-6f, 2f), Camera);
            Hold(KeyCode.D, 1f);
            Assert.Equal("DependingOnSensorsState", CameraState);
            Hold(KeyCode.S, 0.6f);
            EngineLoop.Seconds(4f);
            Assert.Equal(CameraStatesManager.FOLLOWING_CHARACTER_STATE, CameraState);
            // While following, the camera's y lags by at most 0.3 below the player's y plus 9.
            Assert.InRange(Camera.y, Player.position.y + 9f - 0.3f, Player.position.y + 9f);
        }

        [Fact]
        public void TheDeskSetsTheStoryStepWhichSwapsTheLettersAndSaves()
        {
            NewGame();
            var updates = new List<global::Game.Events.StoryStepUpdated>();
            // Collects every story-step update with its previous and new value.
            EventQueue.instance.AddListener(StoryStepManager.EVENT_STORY_STEP_UPDATED, e => updates.Add((global::Game.Events.StoryStepUpdated)e.data));
            // A UnityEngine.Object converts to bool as "exists", so Find is true while the letter
            // is present and false once it is gone.
            Assert.True(GameObject.Find("Scenario/Letter"));
            // Walking up for 0.6 s reaches the desk, which moves main from 0 to 1.
            Hold(KeyCode.W, 0.6f);
            Assert.Equal(1, StoryStepManager.GetStoryStep("main").step);
            Assert.Equal((0, 1), (updates[0].previousValue, updates[0].newValue));
            Assert.False(GameObject.Find("Scenario/Letter"));
            Assert.True(GameObject.Find("Scenario/OpenLetter"));
            // The new step is already in the save that is read back from profile 1.
            Assert.Equal(1, Saved().story_steps.steps[0].step);
        }

        [Fact]
        public void ContinueLoadsTheSavedStoryStepInventoryAndVariables()
        {
            NewGame();
            // The item and the variable are added to the live status before the desk saves, so
            // they reach Continue only if that save writes the whole status.
            GeneralSettings.currentGameStatus.playerInventory.current_objects.Add(new currentInvObject { id = "Battery", amount = 1 });
            GeneralSettings.currentGameStatus.playerStoryNodesVariables.Add(new StoryNodesVariablesDictionary { varName = "visits", varValue = "2" });
            Hold(KeyCode.W, 0.6f);
            // Dropping the live status makes Continue take everything from the save.
            GeneralSettings.currentGameStatus = null;
            // The data folder is not reset this time, so the first entry is now Continue.
            FirstEntry();
            Assert.Equal("RastRoom", SceneManager.GetActiveScene().name);
            Assert.Equal(1, StoryStepManager.GetStoryStep("main").step);
            Assert.True(InventoryManager.CheckAvailabilityInCurrentInventory("Battery", 1));
            // The variable was stored as the string "2" and reads back as the integer 2.
            Assert.Equal(2, StoryNodesVariables.instance.GetVariableInt("visits"));
            Assert.True(GameObject.Find("Scenario/OpenLetter"));
        }

        [Fact]
        public void TheDoorsPlaceThePlayerAtTheOtherSceneSpawnerFacingItsWay()
        {
            NewGame();
            // Walking right for 1.6 s goes through the RastRoom door. Hall is then active with the
            // player at (-6, 0) facing right, and Hall is saved as the active scene. Walking left
            // for 1 s leads back to RastRoom at (6, 0), facing left.
            Hold(KeyCode.D, 1.6f);
            EngineLoop.Seconds(2f);
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.Equal(new Vector3(-6f, 0f), Player.position, Near);
            Assert.True(global::Game.Combat.Facing.IsFacingRight(Player));
            Assert.Equal("Hall", Saved().active_scene);
            Hold(KeyCode.A, 1f);
            EngineLoop.Seconds(2f);
            Assert.Equal("RastRoom", SceneManager.GetActiveScene().name);
            Assert.Equal(new Vector3(6f, 0f), Player.position, Near);
            Assert.False(global::Game.Combat.Facing.IsFacingRight(Player));
        }

        [Fact]
        public void AnIdThatNoSpawnerCarriesLeavesThePlayerWhereTheSceneBuiltIt()
        {
            NewGame();
            // The RastRoom door's spawner is found by its spawn id and names Hall as the scene it
            // loads. An unknown id finds no spawner at all.
            Assert.Equal("Hall", SelectorsManager.GetCauseAndEffectSpawnerBySpawnId("RastRoomDoor").GetComponent<EffectChangeScene>().sceneToLoad);
            Assert.Null(SelectorsManager.GetCauseAndEffectSpawnerBySpawnId("NoSuchDoor"));
            // When no spawner carries the id, the player stays at the origin where the scene
            // placed them.
            Management.Load("Hall", "NoSuchDoor");
            EngineLoop.Seconds(2f);
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.Equal(Vector3.zero, Player.position, Near);
        }

        [Fact]
        public void TheFollowingCameraKeepsTheViewInsideTheHallsLimitsAndTheSkylineScrollsAtHalfItsPace()
        {
            NewGame();
            Management.Load("Hall");
            EngineLoop.Seconds(2f);
            var follow = Object.FindObjectOfType<FollowingGameCharacterState>();
            // The skyline's x stays within 0.05 of half the camera's x, so it scrolls at half the
            // camera's pace.
            Assert.InRange(GameObject.Find("Scenario/Skyline").transform.position.x - Camera.x / 2f, -0.05f, 0.05f);
            // The view is 5 high each way and 5 * 16/9 wide; the limits are x -10 to 20, y -2 to 14.
            Assert.Equal(new Vector3(-10f + 80f / 9f, 9f, -10f), follow.ClampPositionInsideCameraLimits(new Vector3(-20f, 0f)), Near);
            // Both axes are over their upper limits: x 30 clamps to 20 - 80/9, about 11.11, and
            // the y is held at 14 - 5 = 9. The y of 9 expected in the line above lies inside 3 to
            // 9, the most the limits allow.
            Assert.Equal(new Vector3(20f - 80f / 9f, 14f - 5f, -10f), follow.ClampPositionInsideCameraLimits(new Vector3(30f, 10f)), Near);
            // With false, y -3 is below the lower edge and clamps to -2 + 5 = 3, while x 5 is
            // inside the limits and stays.
            Assert.Equal(new Vector3(5f, -2f + 5f, -10f), follow.ClampPositionInsideCameraLimits(new Vector3(5f, -3f, -10f), false), Near);
        }

        [Fact]
        public void StoryStepComparisonsReadTheLineOfTheStatus()
        {
            StoryStepManager steps = null;
            // The manager is created inside Engine.Start, and its checks read the status set next,
            // where line main is at step 3. Ids take the form name_number. main_2 is greater,
            // main_3 is not, and an id from another line never compares true. CheckBetween
            // includes its ends, so main_3 to main_5 holds, while bounds taken from different
            // lines fail.
            Engine.Start(() => steps = new GameObject().AddComponent<StoryStepManager>());
            GeneralSettings.currentGameStatus = new CurrentGameStatus { story_steps = new StorySteps { steps = new List<Steps> { new Steps("main", 3) } } };
            Assert.True(steps.CheckGreaterThan("main_2"));
            Assert.False(steps.CheckGreaterThan("main_3"));
            Assert.False(steps.CheckGreaterThan("other_0"));
            Assert.True(steps.CheckBetween("main_3", "main_5"));
            Assert.False(steps.CheckBetween("main_4", "main_5"));
            Assert.False(steps.CheckBetween("main_1", "other_5"));
            Assert.True(steps.CheckLessThan("main_4") && steps.CheckEqualsThan("main_3"));
        }

        /// <summary>Vectors equal to within a thousandth.</summary>
        class Vector3Comparer : IEqualityComparer<Vector3>
        {
            public bool Equals(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 1e-3f;
            /// <summary>
            /// A tolerance cannot give the same hash to every pair it calls equal, so every vector
            /// hashes to 0 and Equals alone decides.
            /// </summary>
            public int GetHashCode(Vector3 v) => 0;
        }
    }
}
