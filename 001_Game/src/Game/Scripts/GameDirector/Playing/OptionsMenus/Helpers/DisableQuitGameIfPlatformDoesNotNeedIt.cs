/*
 * On enable, the object deactivates itself unless the current platform allows quitting the game.
 */
using Game.Initialization;
using UnityEngine;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.Helpers
{
    public class DisableQuitGameIfPlatformDoesNotNeedIt : MonoBehaviour
    {
        void OnEnable()
        {
            gameObject.SetActive(GeneralSettings.playingPlatform.AllowToQuitGame);
        }
    }
}
