/*
 * Every test starts in RastRoom through InventoryTests.Room, whose returned log lines some tests
 * check for exceptions or warnings. Play is stopped by losing focus, by P, by unplugging a gamepad
 * or by the Player_Dead event. The tests then read texts found by path under
 * PausedState/PauseMenu. Paused is true only when a PausedState object exists and the director
 * also reports the game as paused.
 */
using System.Linq;
using Game.Scripts.GameDirector.Playing;
using Outriders.Events;
using TMPro;
using UnityEngine;
using Xunit;
using static Tests.Game.GameStart;

namespace Tests.Game
{
    /// <summary>
    /// What stops or covers play in RastRoom: the pause menu (its sections and confirm; its options
    /// are the main menu's, MainMenuTests), the controller-disconnected overlay and the game over.
    /// </summary>
    public class PauseTests
    {
        /// <summary>
        /// GameObject.Find returns only active objects, so this is null while the pause menu is
        /// closed.
        /// </summary>
        static GameObject Menu => GameObject.Find("PausedState/PauseMenu");
        static string Title => Menu.transform.Find("Title").GetComponentInChildren<TMP_Text>().text;
        static bool Paused => Object.FindObjectOfType<PausedState>() != null && SelectorsManager.GameDirector.IsGamePaused();

        static string[] Shown(string path)
        {
            // Blank labels are dropped, so the expected arrays list only visible texts.
            return Menu.transform.Find(path).GetComponentsInChildren<TMP_Text>().Select(t => t.text).Where(t => t != "").ToArray();
        }

        [Fact]
        public void LosingFocusPausesTheObjectivesListTheQuestsOfTheStepsAndPauseResumes()
        {
            InventoryTests.Room();
            // Losing focus alone opens the pause, with time fully stopped.
            EngineLoop.Focus(false);
            Assert.True(Paused);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("Pause", Title);
            Assert.Equal(new[] { "Resume", "Objectives", "Options", "Main menu", "Quit game" }, Shown("Sections/Root/Elements"));

            // Down and Return open Objectives, which lists the quests and the details of the first
            // one.
            Tap(KeyCode.DownArrow, KeyCode.Return);
            Assert.Equal("Objectives", Title);
            Assert.Equal(new[] { "A letter for Rast", "The mechanic's lamp" }, Shown("Sections/Objectives/Elements/QuestList/Elements"));
            Assert.Equal(new[] { "A letter for Rast", "Someone left a letter on the desk.", "Read the letter", "The letter lies on the desk by the wall." },
                Shown("Sections/Objectives/Elements/QuestDetail/Elements"));

            // P resumes even from inside the Objectives section.
            Tap(KeyCode.P);
            EngineLoop.Seconds(0.5f);
            Assert.False(Paused);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void LeftAndRightInThePauseMenuOverTheInventoryKeepTheSelectionInTheMenu()
        {
            var log = InventoryTests.Room();
            Input.Press(KeyCode.RightArrow);
            EngineLoop.Seconds(0.6f);
            Input.Release(KeyCode.RightArrow);
            EngineLoop.Seconds(0.5f);
            Tap(KeyCode.I, KeyCode.P, KeyCode.LeftArrow, KeyCode.RightArrow);
            Assert.Equal("Resume", Menu.GetComponentInChildren<UnityEngine.EventSystems.EventSystem>().currentSelectedGameObject.transform.parent.name);
            Assert.DoesNotContain(log, line => line.StartsWith("Exception"));
        }

        [Fact]
        public void TheMainMenuEntryAsksFirstNoStaysYesLoadsTheMainMenu()
        {
            InventoryTests.Room();
            // Three Downs go from Resume past Objectives and Options to Main menu.
            Tap(KeyCode.P, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
            Assert.Equal("Go back to the main menu? Progress since the last save is lost.", Title);
            // Left moves onto No, so the confirmation opens on Yes. Of the next two Returns, the
            // first reopens it and the second accepts.
            Tap(KeyCode.LeftArrow, KeyCode.Return);
            Assert.Equal("Pause", Title);
            Tap(KeyCode.Return, KeyCode.Return);
            EngineLoop.Seconds(2f);
            Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void UnpluggingTheActiveJoystickStopsPlayWithItsMessageAndAnyButtonResumesWithoutActingInGame()
        {
            InventoryTests.Room();
            // The virtual gamepad is pressed before being unplugged, so that it is the active
            // controller.
            var joystick = Rewired.Joystick.Connect("Gamepad");
            joystick.PressButton(0);
            EngineLoop.Frames(2);
            joystick.ReleaseButton(0);
            joystick.Disconnect();
            EngineLoop.Frames(2);
            var overlay = GameObject.Find("ControllerDisconnectedUI");
            Assert.Equal("Controller disconnected. Reconnect it and press any button.", overlay.GetComponentInChildren<TMP_Text>().text);
            Assert.Equal(0f, Time.timeScale);
            // P clears the overlay without opening the pause menu, and time runs again.
            Tap(KeyCode.P);
            EngineLoop.Seconds(0.5f);
            Assert.False(overlay.activeSelf);
            Assert.False(Paused);
            Assert.Equal(1f, Time.timeScale);
            Input.Press(KeyCode.D);
            EngineLoop.Seconds(0.5f);
            Input.Release(KeyCode.D);
            // An x past 1 after half a second of D shows that play input works again.
            Assert.True(SelectorsManager.Player.transform.position.x > 1f);
        }

        [Fact]
        public void PlayerDeadSlowsTimeUnderTheModalWhoseClosingLoadsTheLastSave()
        {
            InventoryTests.Room();
            Input.Press(KeyCode.W);
            EngineLoop.Seconds(0.6f);
            Input.Release(KeyCode.W);
            EngineLoop.Seconds(0.5f);
            // The event is sent twice, and a single GameOver state follows.
            EventQueue.instance.NotifyEvent("Player_Dead");
            EventQueue.instance.NotifyEvent("Player_Dead");
            EngineLoop.Frames(2);
            Assert.Equal("GameOver", SelectorsManager.GameDirector.currentStateName);
            Assert.Equal(0.3f, Time.timeScale);
            var modal = GameObject.Find("NotificationsUI/ImportantNotification");
            Assert.Equal("You died... well, not you. Rast died, so try again and don't mess it up.", modal.GetComponentInChildren<TMP_Text>().text);
            // Closing the modal reloads the last save within 3 s: the player is back at the origin
            // and the main step is back to 1.
            Tap(KeyCode.Escape);
            EngineLoop.Seconds(3f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("PlayingStateMachine", SelectorsManager.GameDirector.currentStateName);
            Assert.Equal(Vector3.zero, SelectorsManager.Player.transform.position);
            Assert.Equal(1, GeneralSettings.currentGameStatus.story_steps.steps.Find(s => s.name == "main").step);
        }
    }
}
