/*
 * Drives the game's bike scenes through simulated keys and elapsed time: walking to the bike,
 * opening its map, choosing map entries, and the bike fight's movement, shots and enemy behaviour.
 * StartAt writes a game status naming the scene and the "main" story step into GeneralSettings
 * before Run starts that scene, so each test begins at a known point in the story. Hold and Tap
 * feed Input, and EngineLoop advances frames. The assertions read the playing state machine, the
 * player's explore or bike-fight machine, the map's buttons and the active scene.
 */
using System.Collections.Generic;
using System.Linq;
using Game.BikeFight.Enemies.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Game.GameStart;

namespace Tests.Game
{
    /// <summary>The bike map from Rast's bike and the bike fight, in the scenes Start builds.</summary>
    public class BikeTests
    {
        /// <summary>
        /// These properties are read again on every use, so they always reach the current world's
        /// objects.
        /// </summary>
        static PlayingStateMachine Playing => SelectorsManager.GameDirector.PlayingFSM;
        static Rigidbody2D Body => SelectorsManager.Player.RigidBody2D;

        /// <summary>
        /// The button names, in child order, stand for the entries the map lists.
        /// </summary>
        static string[] Shown =>
            SelectorsManager.BikeMapElementsUI.GetComponentsInChildren<UnityEngine.UI.Button>().Select(b => b.name).ToArray();

        /// <summary>Starts the scene with the story's "main" line at the step.</summary>
        static List<string> StartAt(string scene, int main)
        {
            // The data path is renewed before the status is set, so the scene starts from this
            // status alone.
            NewDataPath();
            // The status sets story line "main" to the given step and names the active scene, with
            // an empty inventory and no story variables or used key options. For example,
            // StartAt("ClayBarDesert", 190) writes "step":190 and "active_scene":"ClayBarDesert".
            GeneralSettings.currentGameStatus = JsonUtility.FromJson<CurrentGameStatus>("{\"story_steps\":{\"steps\":[{\"name\":\"main\",\"step\":" + main +
                "}]},\"active_scene\":\"" + scene + "\",\"playerInventory\":{\"current_objects\":[]},\"playerStoryNodesVariables\":[],\"usedKeyOptions\":[]}");
            return Run(scene);
        }

        static void Hold(float seconds, params KeyCode[] keys)
        {
            // The keys are released only after the whole span, so every frame in it sees them
            // held.
            foreach (var key in keys) Input.Press(key);
            EngineLoop.Seconds(seconds);
            foreach (var key in keys) Input.Release(key);
        }

        /// <summary>Walks right to the bike and presses the interaction key by it: the player walks to the bike, mounts and the map opens.</summary>
        static void RideToTheMap()
        {
            // First 0.5 s with no input, then 1.1 s of right arrow, then 0.3 s with no input
            // before the interaction key is pressed.
            EngineLoop.Seconds(0.5f);
            Hold(1.1f, KeyCode.RightArrow);
            EngineLoop.Seconds(0.3f);
            OpenTheMap();
        }

        static void OpenTheMap()
        {
            // E is pressed once, and after 2.5 s the playing machine must be in BIKEMAP.
            Tap(KeyCode.E);
            EngineLoop.Seconds(2.5f);
            Assert.Equal(PlayingStateMachine.States.BIKEMAP, Playing.currentStateName);
        }

        [Fact]
        public void AReusedBulletShotLeftAgainStillFacesLeft()
        {
            StartAt("BikeFight", 0);
            // Spawning with direction -1 and then shooting with -1 again must leave the Sprite
            // child's x scale at -1.
            var bullet = Object.FindObjectOfType<ProyectilePool>().SpawnRandomAt(new Vector3(100f, 0f, 0f), -1);
            bullet.Shot(new Vector3(100f, 0f, 0f), -1);
            Assert.Equal(-1f, bullet.transform.Find("Sprite").localScale.x);
        }

        [Fact]
        public void TheTitlesCheckpointBringsTheBikeWhoseMapShowsTheStepsDestinationsAndGoesBack()
        {
            NewDataPath();
            // Started from the title with no status written, 10.5 s of waiting must end in
            // ClayBarDesert.
            Run("ScrapRidersTitle");
            EngineLoop.Seconds(10.5f);
            Assert.Equal("ClayBarDesert", SceneManager.GetActiveScene().name);
            RideToTheMap();
            var explore = SelectorsManager.Player.ExploreFSM;
            // With the map open, the bike-map machine under the explore machine is in BikeMapOn
            // and the player sprite is hidden. The map lists two places and Exit, and shows Clay's
            // Bar as the current location.
            Assert.Equal(nameof(BikeMapOn), explore.GetComponentInChildren<BikeMapStateMachine>().currentStateName);
            Assert.False(explore.SpriteTr.gameObject.activeSelf);
            Assert.Equal(new[] { "SRBaseDesert", "ClayBarDesert", "Exit" }, Shown);
            Assert.Equal("Clay's Bar", SelectorsManager.BikeMapElementsUI.locationInfo.text);

            // Escape leaves the map. After 1 s the game is back in exploration with free movement,
            // the sprite is shown again, and the player stands within 0.5 of (5, 0, 0).
            Tap(KeyCode.Escape);
            EngineLoop.Seconds(1f);
            Assert.Equal(PlayingStateMachine.States.EXPLORATION, Playing.currentStateName);
            Assert.Equal(PlayerExploreStatesManager.States.ExploreFreeMove, explore.currentStateName);
            Assert.True(explore.SpriteTr.gameObject.activeSelf);
            Assert.True(Vector3.Distance(new Vector3(5f, 0f, 0f), Body.transform.position) < 0.5f);
        }

        [Fact]
        public void TheMapsExitEntryLeavesTheMapAsTheCancelKeyDoes()
        {
            StartAt("ClayBarDesert", 190);
            RideToTheMap();
            // At step 190, Down then Return picks the Exit entry. The checks below match those
            // after Escape in the previous test, and also find the map's UI hidden.
            Tap(KeyCode.DownArrow, KeyCode.Return);
            EngineLoop.Seconds(1f);
            Assert.False(SelectorsManager.BikeMapElementsUI.parentElementsUI.activeSelf);
            Assert.Equal(PlayingStateMachine.States.EXPLORATION, Playing.currentStateName);
            Assert.Equal(PlayerExploreStatesManager.States.ExploreFreeMove, SelectorsManager.Player.ExploreFSM.currentStateName);
        }

        [Fact]
        public void ADestinationLoadsItsSceneThroughTheSpawnerAndThePlayerArrivesAtTheBike()
        {
            StartAt("SRBaseDesert", 190);
            RideToTheMap();
            // From SRBaseDesert the same keys pick ClayBarDesert. After 2 s that scene is active
            // and the player stands exactly at (5, 0, 0).
            Tap(KeyCode.DownArrow, KeyCode.Return);
            EngineLoop.Seconds(2f);
            Assert.Equal("ClayBarDesert", SceneManager.GetActiveScene().name);
            Assert.Equal(PlayingStateMachine.States.EXPLORATION, Playing.currentStateName);
            Assert.Equal(new Vector3(5f, 0f, 0f), Body.transform.position);
        }

        [Fact]
        public void TheBasesEffectDestinationPlaysTheDemosEndingAndTheDemoEndGoesBackToTheMainMenu()
        {
            var log = StartAt("ClayBarDesert", 190);
            RideToTheMap();
            // Up then Return must hide the map and switch to CINEMATIC right away, before any
            // frame passes. The demo end UI appears only within the next 2.5 s.
            Tap(KeyCode.UpArrow, KeyCode.Return);
            Assert.False(SelectorsManager.BikeMapElementsUI.parentElementsUI.activeSelf);
            Assert.Equal(PlayingStateMachine.States.CINEMATIC, Playing.currentStateName);
            Assert.Null(GameObject.Find("DemoEndUI"));
            EngineLoop.Seconds(2.5f);
            Assert.True(GameObject.Find("DemoEndUI"));
            // The achievement appears here only as a log line.
            Assert.Contains(log, l => l.Contains("Unblocking achievement THE_END"));
            // Down then Return on the demo end screen must reach MainMenu within 2 s.
            Tap(KeyCode.DownArrow, KeyCode.Return);
            EngineLoop.Seconds(2f);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void DestinationsUnlockedSinceTheLastOpeningAreShown()
        {
            StartAt("ClayBarDesert", 190);
            RideToTheMap();
            Tap(KeyCode.Escape);
            EngineLoop.Seconds(1f);
            // The step is raised while the map is closed, and BakersDumpFarm appears in the list
            // when the map opens again.
            StoryStepManager.instance.SetStoryStep("main", 360);
            OpenTheMap();
            Assert.Equal(new[] { "SRBaseDesert", "BakersDumpFarm", "ClayBarDesert", "Exit" }, Shown);
        }

        [Fact]
        public void TheRiderMovesAndShootsBothWaysAndTheFightEndsWhenTheBikersDie()
        {
            StartAt("BikeFight", 0);
            // After 1.7 s the bike fight is in free movement. Holding LeftShift with Up for 0.3 s
            // must give a speed of 10 to one decimal place.
            EngineLoop.Seconds(1.7f);
            Assert.Equal(PlayingStateMachine.States.BIKEFIGHT, Playing.currentStateName);
            Assert.Equal(nameof(BikeFightFreeMove), SelectorsManager.Player.BikeFightFSM.currentStateName);
            Hold(0.3f, KeyCode.LeftShift, KeyCode.UpArrow);
            Assert.Equal(10.0, Body.velocity.magnitude, 1);

            // The bikers are sorted by name so each one is paired with its side and key: the first
            // is placed 3 units right of the rider and shot with K, the second 3 units left and
            // shot with J.
            var bikers = Object.FindObjectsOfType<VehicleNpcStateMachine>().OrderBy(b => b.name).ToArray();
            foreach (var (biker, side, key) in new[] { (bikers[0], 3f, KeyCode.K), (bikers[1], -3f, KeyCode.J) })
            {
                for (int shot = 0; shot < 3; shot++)
                {
                    // The biker is put back in line before each shot, whatever it did in between.
                    // Three shots, six frames apart, must leave it in DeathState.
                    biker.transform.position = Body.transform.position + new Vector3(side, 0f, 0f);
                    Tap(key);
                    EngineLoop.Frames(6);
                }
                Assert.Equal(nameof(DeathState), biker.currentStateName);
            }
            // Half a second after both bikers die, the fight has ended back in exploration.
            EngineLoop.Seconds(0.5f);
            Assert.Equal(PlayingStateMachine.States.EXPLORATION, Playing.currentStateName);
        }

        [Fact]
        public void TheMeleeBikerAlignsAndChargesAndTheRangeBikerAimsAndShootsTheRider()
        {
            StartAt("BikeFight", 0);
            EngineLoop.Seconds(1.7f);
            // Holding Down for 0.44 s moves the rider down; the assertion after the loop checks
            // that the rider ends below the camera's centre.
            Hold(0.44f, KeyCode.DownArrow);
            var melee = GameObject.Find("BikerMelee").GetComponent<VehicleNpcStateMachine>();
            var seen = new System.Collections.Generic.List<string>();
            float alignedAbove = 0f;
            // For 600 frames, while the melee biker is in MeleeStateMachine its nested machine's
            // state is read instead, and each state is recorded once per stretch it lasts.
            for (int i = 0; i < 600; i++)
            {
                EngineLoop.Frame();
                var state = melee.currentStateName == nameof(MeleeStateMachine)
                    ? melee.GetComponentInChildren<MeleeStateMachine>().currentStateName : melee.currentStateName;
                // Keeps the biker's height above the rider from the latest frame spent aligning.
                if (state == nameof(AlignState)) alignedAbove = melee.transform.position.y - Body.position.y;
                if (seen.LastOrDefault() != state) seen.Add(state);
            }
            // The first four recorded states must be wander, align, charge, then wander again.
            Assert.Equal(new[] { nameof(WanderState), nameof(AlignState), nameof(ChargeState), nameof(WanderState) }, seen.Take(4));
            // The rider below the camera's centre is approached from above, toward the middle of the view.
            Assert.True(Body.position.y < Camera.main.transform.position.y && alignedAbove > 0f);
            // After these frames the rider's life must read 97.
            Assert.Equal(97, SelectorsManager.PlayerCharacter.GetCurrentLife());
        }
    }
}
