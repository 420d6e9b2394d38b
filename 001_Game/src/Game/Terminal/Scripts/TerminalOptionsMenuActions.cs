/*
 * Options menu actions for the terminal. Going to the main menu or quitting first calls the
 * terminal's exit hook; returning to the game and going to the main menu disable the paused state.
 */
using Game.Menus.OptionsMenu.Scripts;
using Game.Scene;
using Game.Scripts.GameDirector.Playing;
using Assets.Game.Terminal;
using UnityEngine;

namespace Game.Terminal.Scripts
{
    public class TerminalOptionsMenuActions : OptionsMenuActions
    {
        public PausedState pausedState;

        public Assets.Game.Terminal.Terminal terminal;

        public override void BackToMainMenu()
        {
            terminal.OnBeforeExitFromOptionsMenu();
            pausedState.enabled = false;
            // Loads the main menu with an empty second argument and a fade-blur transition.
            Management.Load("MainMenu", string.Empty, Management.TransitionType.FadeBlur);
        }

        public override void ReturnToGame()
        {
            pausedState.enabled = false;
        }

        public override void QuitGame()
        {
            terminal.OnBeforeExitFromOptionsMenu();
            GeneralSettings.playingPlatform.Quit();
        }
    }
}
