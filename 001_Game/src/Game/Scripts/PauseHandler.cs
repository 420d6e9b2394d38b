/*
 * Pauses by setting the global Time.timeScale to 0 and showing a menu object, and resumes by
 * restoring it to 1 and hiding the menu. An optional callback runs after each. The menu is hidden
 * on construction. IsPaused reads activeInHierarchy, so a hidden parent also reports not paused.
 */
using System;
using UnityEngine;

namespace Game.Scripts
{
    public struct PauseHandler
    {
        private readonly GameObject _pauseMenu;
        private readonly Action _onPause;
        private readonly Action _onResume;

        public PauseHandler(GameObject pauseMenu, Action onPause = null, Action onResume = null)
        {
            _pauseMenu = pauseMenu;
            _onPause = onPause;
            _onResume = onResume;
            pauseMenu.SetActive(false);
        }
        
        public void Pause()
        {
            Time.timeScale = 0;
            _pauseMenu.SetActive(true);
            _onPause?.Invoke();
        }

        public void Resume()
        {
            Time.timeScale = 1;
            _pauseMenu.SetActive(false);
            _onResume?.Invoke();
        }

        public bool IsPaused => _pauseMenu.activeInHierarchy;
    }
}
