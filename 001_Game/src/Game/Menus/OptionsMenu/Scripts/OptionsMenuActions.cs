/*
 * Declares the three menu commands that concrete option-menu behaviours must implement.
 */
using UnityEngine;

namespace Game.Menus.OptionsMenu.Scripts
{
    public abstract class OptionsMenuActions: MonoBehaviour
    {
	    public abstract void BackToMainMenu();
	    public abstract void ReturnToGame();
	    public abstract void QuitGame();
    }
}
