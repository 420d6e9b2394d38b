/*
 * Title screen that waits, fades the main camera to black, then loads a fixed story checkpoint
 * from streaming storage. It makes that checkpoint the current game status, saves it, and loads
 * the scene the status names.
 */
using CYVANO.FancyCameraTransitions;
using Rewired;
using Services.Audio;
using UnityEngine;

public class ScrapRidersTitleManager : MonoBehaviour
{
    public float waitTime = 10.0f;

    void Start()
    {
        Camera cam = Camera.main;

        // The fade starts 2 seconds before waitTime and lasts 1 second. For example, a waitTime of
        // 10 fades from 8 to 9 seconds and then loads.
        FCT.Sequence().AppendInterval(waitTime - 2.0f)
                                      .Append(cam.FCT_Fade(Color.black), 1.0f)
                                      .OnComplete(LoadNextScene)
                                      .Play();
    }

    private static void LoadNextScene()
    {
        string file = Services.Files.FileService.File.ReadAllText("/CheckPoints/2_clay_bar_story.json", IFileHandler.StorageRegion.STREAMING);

        GeneralSettings.storyStepInit = true;
        GeneralSettings.currentGameStatus = JsonUtility.FromJson<CurrentGameStatus>(file);

        SaveLoadManager.SaveCurrentStatusToFile();

        Game.Scene.Management.Load(GeneralSettings.currentGameStatus.active_scene, "", Game.Scene.Management.TransitionType.ZigZagVertical);
    }
}
