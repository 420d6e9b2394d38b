/*
 * Wishlist screen that pauses the game when enabled. Its buttons quit, open the store page or
 * return to the main menu. Child buttons report in when enabled, and only the one designated as
 * first receives EventSystem focus.
 */
using System.Collections;
using Game.Scene;
using Game.Steam;
using UnityEngine;

namespace Game.GameDemo
{
    public class WishlistUI : MonoBehaviour
    {
        public GameObject firstElementToFocus;
        private void OnEnable()
        {
            Time.timeScale = 0;
        }

        public void OnButtonEnabled(GameObject buttonGameObject)
        {
            if (buttonGameObject == firstElementToFocus)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(firstElementToFocus);
            }
        }
        
        public void OnQuitClicked()
        {
            GeneralSettings.playingPlatform.Quit();
        }
        
        public void OnBackToMenuClicked()
        {
            // Restores normal time before loading, because OnEnable set the time scale to zero.
            Time.timeScale = 1;
            Management.Load("MainMenu", string.Empty, Management.TransitionType.ZigZagVertical);
        }

        public void OnWishlistClicked()
        {
            SteamScript.OpenGameSteamPage();
        }

        private IEnumerator StartAnimation()
        {
            yield return new WaitForSeconds(1.0f);
        }
    }
}
