/*
 * Plays the logo animation on start. OnSoundPointReached plays the logo sound, and
 * OnAnimationFinished loads the main menu scene, which hands the logo screen over to the menu.
 */
using Rewired;
using UnityEngine;

public class LogoController : MonoBehaviour
{

    private Player playerInputs;

    private class AudioEvents
    {
        public const string AUDIO_EVENT_LOGO = "SFX_LogoSOLBENIA";
    }

    // Use this for initialization
    void Start()
    {
        GetComponent<Animator>().Play("NormalLogo");
    }

    public void OnSoundPointReached()
    {
        Services.Audio.AudioService.PlaySound(AudioEvents.AUDIO_EVENT_LOGO);
    }

    public void OnAnimationFinished()
    {
        Game.Scene.Management.Load("MainMenu");

    }
}
