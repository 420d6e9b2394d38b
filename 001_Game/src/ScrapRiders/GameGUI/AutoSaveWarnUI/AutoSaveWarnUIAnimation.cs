/*
 * Relays its OnAnimationFinished call to the linked AutoSaveWarnUI, which hides itself in
 * response.
 */
using UnityEngine;

namespace ScrapRiders.GameGUI.AutoSaveWarnUI
{
    public class AutoSaveWarnUIAnimation : MonoBehaviour
    {
        //VARIABLES
        
        public ScrapRiders.GameGUI.AutoSaveWarnUI.AutoSaveWarnUI autoSaveWanUI;

        //METHODS

        public void OnAnimationFinished()
        {
            autoSaveWanUI.OnAnimationFinished();
        }

    }
}
