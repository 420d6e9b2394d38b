/*
 * Shuts off the game director when enabled and, while Escape is held, loads the main menu scene.
 */
using Game.Scene;
using UnityEngine;

public class DemoEnd : MonoBehaviour
{
    private void OnEnable()
    {
        SelectorsManager.GameDirector.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Management.Load("MainMenu", "");
        }
    }
}
