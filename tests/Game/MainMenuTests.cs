/*
 * Drives the main menu only through tapped keys. Each test then reads the menu state, the name of
 * the selected object, PlayerPrefs, audio parameters or profile 1's save. SaveGameIn writes a save
 * before the menu opens, which makes Continue the first selection and puts a confirmation in front
 * of New game. SavedScene reloads profile 1 to see what a choice wrote.
 */
using Services.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Game.GameStart;

namespace Tests.Game
{
    /// <summary>The main menu from the keyboard: press any button, new game over a save, language, options, quit.</summary>
    public class MainMenuTests
    {
        static MainMenuManager Menu => Object.FindObjectOfType<MainMenuManager>();
        /// <summary>
        /// Throws if nothing is selected, so an assertion on it also fails when the menu has lost
        /// its selection.
        /// </summary>
        static string Selected => EventSystem.current.currentSelectedGameObject.name;

        /// <summary>Starts on the main menu and passes its intro and "press any button".</summary>
        static void OpenMenu(System.Action register = null)
        {
            Run("MainMenu", register);
            // 2.6 s covers the intro; Return then leaves "press any button", and 1.2 s covers that
            // transition.
            EngineLoop.Seconds(2.6f);
            Assert.Equal(MainMenuManager.menuStates.pressAnyButton, Menu.currentMenuState);
            Tap(KeyCode.Return);
            EngineLoop.Seconds(1.2f);
            Assert.Equal(MainMenuManager.menuStates.mainMenu, Menu.currentMenuState);
        }

        /// <summary>A save of the current profile whose scene is the given one.</summary>
        static void SaveGameIn(string scene)
        {
            Run("MainMenu");
            // Profile 1 is used because SavedScene always reads profile 1.
            GeneralSettings.currentProfile = 1;
            // Only the active scene is set, and every other field of the status keeps its default.
            GeneralSettings.currentGameStatus = new CurrentGameStatus { active_scene = scene };
            SaveLoadManager.SaveCurrentStatusToFile();
        }

        static string SavedScene()
        {
            SaveLoadManager.LoadFromProfile(1);
            return GeneralSettings.currentGameStatus.active_scene;
        }

        [Fact]
        public void NewGameOverASaveAsksFirst()
        {
            NewDataPath();
            SaveGameIn("Elsewhere");
            OpenMenu();
            Assert.Equal("Continue", Selected);
            Tap(KeyCode.DownArrow, KeyCode.Return);
            EngineLoop.Seconds(0.5f);
            Assert.Equal(MainMenuManager.menuStates.confirmNewGameMenu, Menu.currentMenuState);
            // The confirmation opens on No. Escape returns to the menu, and the save still names
            // Elsewhere.
            Assert.Equal("No", Selected);
            Tap(KeyCode.Escape);
            EngineLoop.Seconds(0.5f);
            Assert.Equal(MainMenuManager.menuStates.mainMenu, Menu.currentMenuState);
            Assert.Equal("Elsewhere", SavedScene());
            // Return reopens the confirmation, then Down and Return choose Yes. The new game
            // overwrites the save with RastRoom.
            Tap(KeyCode.Return);
            EngineLoop.Seconds(0.5f);
            Tap(KeyCode.DownArrow, KeyCode.Return);
            EngineLoop.Seconds(2f);
            Assert.Equal("RastRoom", SavedScene());
        }

        [Fact]
        public void BackFromTheConfirmationLeavesNoYesToReach()
        {
            NewDataPath();
            SaveGameIn("Elsewhere");
            OpenMenu();
            Tap(KeyCode.DownArrow, KeyCode.Return);
            EngineLoop.Seconds(0.5f);
            Tap(KeyCode.Escape);
            EngineLoop.Seconds(0.6f);
            // From where Escape left the selection, Left, Down and Return are tapped. The save
            // still names Elsewhere, so none of those keys reached Yes.
            Tap(KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.Return);
            EngineLoop.Seconds(2f);
            Assert.Equal("Elsewhere", SavedScene());
        }

        [Fact]
        public void LanguageSavesTheChoiceAndShowsItsStrings()
        {
            NewDataPath();
            OpenMenu();
            // Two Downs and Return open Language on ENG. One Down and Return pick ES, which is
            // stored under LANGUAGE_KEY, and the back label becomes Spanish at once.
            Tap(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
            EngineLoop.Seconds(0.5f);
            Assert.Equal("ENG", Selected);
            Tap(KeyCode.DownArrow, KeyCode.Return);
            Assert.Equal("ES", PlayerPrefs.GetString(GeneralSettings.LANGUAGE_KEY));
            Assert.Equal("Volver", GameObject.Find("Canvas/BackButton/Sprite/Label").GetComponent<TMPro.TMP_Text>().text);
        }

        [Fact]
        public void OptionsSetTheVolumesAndTheVideoSettings()
        {
            NewDataPath();
            OpenMenu();
            Tap(KeyCode.DownArrow, KeyCode.Return, KeyCode.Return);
            // Time stops while the options are open.
            Assert.Equal(0f, Time.timeScale);
            // Each Left lowers a volume by 10. One Left takes master from 100 to 90, two Downs
            // reach SFX, and two Lefts take it to 80.
            Tap(KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.LeftArrow);
            Assert.Equal(90f, AudioService.GetParameter("Volume_MasterAudioBus"));
            Assert.Equal(80f, PlayerPrefs.GetFloat("AUDIO_SFX_VOLUME"));
            // Escape, Down and Return open the video options. Right turns vsync to 1, and after a
            // short wait Down and Right turn full screen off and store 0.
            Tap(KeyCode.Escape, KeyCode.DownArrow, KeyCode.Return, KeyCode.RightArrow);
            Assert.Equal(1, QualitySettings.vSyncCount);
            EngineLoop.Seconds(0.3f);
            Tap(KeyCode.DownArrow, KeyCode.RightArrow);
            Assert.False(Screen.fullScreen);
            Assert.Equal(0, PlayerPrefs.GetInt("VIDEO_FULL_SCREEN"));
            // Two Escapes close the options. Time runs again and the selection returns to Options.
            Tap(KeyCode.Escape, KeyCode.Escape);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("Options", Selected);
        }

        [Fact]
        public void QuitEndsTheGame()
        {
            NewDataPath();
            OpenMenu();
            bool quit = false;
            System.Action quitting = () => quit = true;
            // The handler is attached only around the taps and removed before the assertion, so it
            // does not outlive the test.
            Application.quitting += quitting;
            Tap(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
            Application.quitting -= quitting;
            Assert.True(quit);
        }
    }
}
