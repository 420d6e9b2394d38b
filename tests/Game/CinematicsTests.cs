/*
 * Drives the hall scene through its two cinematics and checks the playing and camera state
 * machines at fixed points of advanced time. Hall prepares the room, loads the hall, lets it run,
 * then puts the player at a chosen spot. Playing and Camera read the current state names of the
 * game director's playing machine and of the camera states manager. The waits passed to EngineLoop
 * decide when each assertion samples the scene, so changing a duration moves what the test sees.
 */
using Game.Scene;
using Game.Scripts.GameDirector.Playing;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Game.GameStart;

namespace Tests.Game
{
    /// <summary>The hall's cinematics: the window's in-game cinematic and its timeline; the full-screen Ending, its cause and effect and the demo end.</summary>
    public class CinematicsTests
    {
        /// <summary>
        /// Order matters: the room is set up before the load, and the player is moved only after
        /// the loaded hall has run 2 s. A further 0.5 s passes before the caller's first input.
        /// </summary>
        static void Hall(Vector3 playerAt)
        {
            InventoryTests.Room();
            Management.Load("Hall");
            EngineLoop.Seconds(2f);
            SelectorsManager.Player.Character.transform.position = playerAt;
            EngineLoop.Seconds(0.5f);
        }

        static string Playing => SelectorsManager.GameDirector.PlayingFSM.currentStateName;
        static string Camera => SelectorsManager.CameraStatesManager.currentStateName;

        [Fact]
        public void TheWindowPansTheCameraWhileItsTimelinePlaysThenPlayGoesBackToExploration()
        {
            // At (10, 1.5), pressing E reaches the window and starts its in-game cinematic.
            Hall(new Vector3(10f, 1.5f));
            Tap(KeyCode.E);
            Assert.Equal("InGameCinematicState", Playing);
            Assert.Equal("IngameCinematicState", Camera);
            Assert.True(SelectorsManager.CameraGroup.OrthographicSize >= 4f);
            var timeline = Object.FindObjectOfType<PlayableDirector>();
            Assert.Equal(PlayState.Playing, timeline.state);
            // The camera reaches (16, 8) at size 4 after 1.6 s, with player movement switched off.
            // After 1.5 s more (3.1 s in all), the timeline reads 3.0, its end rather than 3.1,
            // and play is back in exploration.
            EngineLoop.Seconds(1.6f);
            Assert.Equal(new Vector3(16f, 8f), SelectorsManager.CameraGroup.Position);
            Assert.Equal(4f, SelectorsManager.CameraGroup.OrthographicSize);
            Assert.False(SelectorsManager.Player.Character.GetComponentInChildren<PlayerMovementXY>().enabled);
            EngineLoop.Seconds(1.5f);
            Assert.Equal(3.0, timeline.time);
            Assert.Equal("ExplorationState", Playing);
            Assert.Equal(CameraStatesManager.FOLLOWING_CHARACTER_STATE, Camera);
        }

        [Fact]
        public void TheHallsEndPlaysTheEndingThenUnlocksTheEndAndTheDemoEndGoesBackToTheMainMenu()
        {
            var log = InventoryTests.Room();
            Management.Load("Hall");
            EngineLoop.Seconds(2f);
            // Holding D for 3.6 s walks the player to the hall's end, which starts the full-screen
            // Ending.
            Input.Press(KeyCode.D);
            EngineLoop.Seconds(3.6f);
            Input.Release(KeyCode.D);
            Assert.Equal("CinematicState", Playing);
            Assert.Equal("CinematicCameraState", Camera);
            var sprite = GameObject.Find("CameraGroup/CinematicSprite");
            Assert.True(sprite.GetComponent<SpriteRenderer>().enabled);
            Assert.Equal("Ending", sprite.GetComponent<global::Game.Scripts.Components.SpriteAnimations.SpriteAnimator>().currentAnimation.name);
            // The demo end UI appears only once the Ending has run 2 s more. The game director is
            // then switched off and time is stopped at scale 0.
            Assert.Null(GameObject.Find("DemoEndUI"));
            EngineLoop.Seconds(2f);
            Assert.True(GameObject.Find("DemoEndUI"));
            Assert.False(SelectorsManager.GameDirector.gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains(log, l => l.Contains("Unblocking achievement THE_END"));
            Assert.Equal("Wishlist", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
            // The first Return, on the focused Wishlist button, opens the store page recorded in
            // the log. Down and Return pick the next button, and 2 s later the main menu is active
            // with the time scale back at 1.
            Tap(KeyCode.Return, KeyCode.DownArrow, KeyCode.Return);
            Assert.Contains(log, l => l.StartsWith("OpenURL https://store.steampowered.com/app/0/"));
            EngineLoop.Seconds(2f);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
