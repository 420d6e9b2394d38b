/*
 * Pause-menu actions for the in-game options menu, built on the game director state machine. Both
 * returning to the game and going to the main menu disable menu input at once. After a short
 * real-time delay they restore the time scale and resume the director. The main-menu path then
 * hides the interaction and conversation UI and loads the MainMenu scene.
 */
using System;
using System.Collections;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.CustomActions
{
    public class GameDirectionOptionsMenuActions : Menus.OptionsMenu.Scripts.OptionsMenuActions
    {
        public StateMachineMB gameDirectorFsm;
        private GameDirectorMachine gameDirector => (GameDirectorMachine)gameDirectorFsm;

        public override void BackToMainMenu()
        {
            gameDirectorFsm.UnsetCurrentState();
            gameDirector.DisableMenuInput();

            StartCoroutine(ResumeGameAfterTime(() =>
            {
                SelectorsManager.InteractionElementsUI.gameObject.SetActive(false);
                SelectorsManager.ConversationElementsUI.gameObject.SetActive(false);
                Scene.Management.Load("MainMenu");
            }));
        }

        public override void ReturnToGame()
        {
            gameDirector.DisableMenuInput();
            StartCoroutine(ResumeGameAfterTime());
        }

        private IEnumerator ResumeGameAfterTime(Action callback = null)
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so the 0.3 second wait elapses even
            // while the time scale is 0.
            yield return new WaitForSecondsRealtime(0.3f);
            Time.timeScale = 1;
            gameDirector.Resume();

            // The callback runs only after time and the director are resumed.
            callback?.Invoke();
        }

        public override void QuitGame()
        {
            GeneralSettings.playingPlatform.Quit();
        }
    }
}
