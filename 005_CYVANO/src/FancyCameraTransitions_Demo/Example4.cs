/*
 * Runs a loading flow on a camera kept alive across scene loads: a vortex closes, the UI switches
 * to loading elements, the vortex reopens, then the destination scene loads asynchronously with
 * activation held back. This component is the progress handler, so it writes percentages to a
 * loading text and stores the SceneActivator it is handed when loading finishes; a later callback
 * uses that activator to switch scenes between a closing and an opening vortex.
 */
using System;
using CYVANO.FancyCameraTransitions;
using CYVANO.FancyCameraTransitions.Transitions.LoadSceneAsyncComponents;
using UnityEngine;

namespace FancyCameraTransitions_Demo
{
    public class Example4 : MonoBehaviour, IProgressHandler
    {
        public Camera transitionCamera;

        private SceneActivator _sceneActivator;
        private Action _ac;

        private void Start()
        {
            // Keeping the camera means the transitions after activation still have a camera to
            // render with once the old scene is gone.
            DontDestroyOnLoad(transitionCamera.gameObject);

            CameraExtension.FCT_Sequence(transitionCamera)
                .AppendInterval(1f)
                .Append(StepTransition(), 1) // Going forward the transition
                .AppendCallback(() => // Changing the UI elements
                {
                    GameObject.Find("GameElements").SetActive(false);
                    var loadingTransition = GameObject.Find("LoadingComponents").transform;
                    loadingTransition.GetChild(0).gameObject.SetActive(true);
                    loadingTransition.GetChild(1).gameObject.SetActive(true);
                })
                .Append(StepTransition(true), 1) // Going backwards
                .AppendInterval(1f)
                .LoadSceneAsync("DestinationScene", this, allowSceneActivation: false) // New line, used for loading scene asynchronously
                .AppendInterval(1)
                .Append(StepTransition(), 1) // Going forward the transition
                .AppendCallback(ActivateScene) // Activates the loaded scene, since it is not activated automatically
                .Append(StepTransition(true), 1) // Going backwards
                .Play();
        }


        private static void OnProgress(float progress)
        {
            var loadingText = GameObject.Find("LoadingText");
            if (loadingText == null) return;
            // Progress 0.5 shows as "50%"; the text object is looked up on every call and the
            // update is skipped when it is absent.
            loadingText.GetComponent<TextMesh>().text = (progress * 100).ToString() + "%";
        }

        /// <inheritdoc />
        void IProgressHandler.OnProgress(float progress)
        {
            OnProgress(progress);
        }

        /// <inheritdoc />
        public void OnProgressFinished(SceneActivator activator)
        {
            // ActivateScene relies on this having run first; until then _sceneActivator is a
            // default struct value.
            _sceneActivator = activator;
        }

        private void ActivateScene()
        {
            _sceneActivator.ActivateScene();
        }

        private static Transition StepTransition(bool backwards = false)
        {
            return FCT.Vortex(null, new Color(.95f, .7f, .1f)).SetBackwards(backwards);
        }
    }
}
