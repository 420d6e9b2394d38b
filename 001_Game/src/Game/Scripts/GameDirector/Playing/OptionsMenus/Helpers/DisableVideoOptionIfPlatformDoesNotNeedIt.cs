/*
 * On enable, the object deactivates itself unless the current platform shows the visual options
 * menu.
 */
using Game.Initialization;
using UnityEngine;

namespace Game.Scripts.GameDirector.Playing.OptionsMenus.Helpers
{
    public class DisableVideoOptionIfPlatformDoesNotNeedIt : MonoBehaviour
    {
        void OnEnable()
        {
            gameObject.SetActive(GeneralSettings.playingPlatform.ShowVisualOptionsMenu);
        }
    }
}
