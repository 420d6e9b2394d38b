/*
 * Passes OnIntroAnimationFinished on to the same-named MainMenuManager method; mainMenuManager
 * must be assigned first.
 */
using UnityEngine;

namespace Game.MainMenu
{
    public class InitialAnimationListener : MonoBehaviour
    {
        public MainMenuManager mainMenuManager;

        public void OnIntroAnimationFinished()
        {
            mainMenuManager.OnIntroAnimationFinished();
        }
    }
}
