/*
 * Plays one sequence on the main camera after a 2-second wait: five 0.3-second flashes alternating
 * white and an orange-yellow, a 1-second dissolve to black, a 1-second pause, then a half-second
 * diagonal distortion run backwards. When the sequence completes, a UI text found by path
 * announces it.
 */
using CYVANO.FancyCameraTransitions;
using UnityEngine;
using UnityEngine.UI;

namespace FancyCameraTransitions_Demo
{
    public class Example2 : MonoBehaviour
    {
        private void Start()
        {
            var sequence = CameraExtension.FCT_Sequence(Camera.main)
                .AppendInterval(2f)
                .Append(CameraExtension.FCT_Flash(Camera.main, Color.white), 0.3f)
                .Append(CameraExtension.FCT_Flash(Camera.main, new Color(0.96f, 0.7f, 0.1f)), 0.3f)
                .Append(CameraExtension.FCT_Flash(Camera.main, Color.white), 0.3f)
                .Append(CameraExtension.FCT_Flash(Camera.main, new Color(0.96f, 0.7f, 0.1f)), 0.3f)
                .Append(CameraExtension.FCT_Flash(Camera.main, Color.white), 0.3f)
                .Append(CameraExtension.FCT_Dissolve2(Camera.main,Color.black), 1f)
                .AppendInterval(1f)
                .Append(CameraExtension.FCT_DistortionDiagonal(Camera.main, Color.black).SetBackwards(true), 0.5f);

            sequence.OnComplete(SequenceFinished);

            sequence.Play();
        }

        private static void SequenceFinished()
        {
            // GameObject.Find returns null when nothing sits at that path, so the scene needs an
            // active Canvas/FinishText with a Text component.
            GameObject.Find("Canvas/FinishText").GetComponent<Text>().text = "Sequence Finished!";
        }
    }
}
