/*
 * Passes OnAnimationFinished on to MainMenuManager.OnInitialAnimationFinished; mainMenuManager
 * must be assigned first.
 */
using UnityEngine;

namespace Game.MainMenu
{
    public class AnimationFinishedListener : MonoBehaviour
    {
        public MainMenuManager mainMenuManager;

        public void OnAnimationFinished()
        {
            mainMenuManager.OnInitialAnimationFinished();
        }
    }
}
