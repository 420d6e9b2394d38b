/*
 * Counts a loading percentage up by 20 per second and shows it on a TextMesh; at 110 (about 5.5
 * seconds) it plays a dissolve on the "TransitionCamera" camera, loads "DestinationScene",
 * dissolves back and deactivates that camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CYVANO.FancyCameraTransitions;

public class LoadingSceneController : MonoBehaviour
{
    public TextMesh loadingText;

    float _progress = 0f;

    /// <summary>
    /// Unity calls this every frame, advancing the progress.
    /// </summary>
    void Update()
    {
        // Stops all work past 110, so the transition sequence starts only once.
        if (_progress >= 110f)
            return;

        _progress += Time.deltaTime * 20f;
        UpdateProgress(_progress);

        if (_progress >= 110f)
        {
            Camera transitionCamera = GameObject.Find("TransitionCamera").GetComponent<Camera>();
            transitionCamera.FCT_Sequence().Append(FCT.Dissolve2(), 1f).LoadScene("DestinationScene").Append(FCT.Dissolve2().SetBackwards(true), 1f)
                .OnComplete(() => transitionCamera.gameObject.SetActive(false)).Play();
        }
    }

    void UpdateProgress(float progressValue)
    {
        // Keeps only the leading characters, so 45.37 is shown as "45 %".
        int val = 2;

        if (progressValue > 99f)
        {
            // Three characters fit the clamped "100".
            val = 3;
        }

        // A value printed shorter than val, such as "5", is shown whole.
        string text = Mathf.Min(100f, progressValue).ToString();
        loadingText.text = text.Substring(0, Mathf.Min(val, text.Length)) + " %";
    }
}
