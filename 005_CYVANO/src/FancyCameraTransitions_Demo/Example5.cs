/*
 * Shows a custom masked transition: one second after start, a coroutine builds a transition whose
 * mask is a texture set in the Inspector, attaches a completion log, and plays it for five seconds
 * on the main camera. The nested subclass skips resource loading by returning its own mask, and
 * shifts its colour each update.
 */
using System.Collections;
using CYVANO.FancyCameraTransitions;
using CYVANO.FancyCameraTransitions.Transitions;
using UnityEngine;
using UnityEngine.UI;

namespace FancyCameraTransitions_Demo
{
    public class Example5 : MonoBehaviour
    {
        public Texture2D myTexture;

        /// <summary>
        /// The text component
        /// </summary>
        public Text text;

        private void Start()
        {
            text.gameObject.SetActive(false);
            StartCoroutine(StartAnimation());
        }

        private IEnumerator StartAnimation()
        {
            yield return new WaitForSeconds(1f);
            Debug.Log("STARTING ANIMATION");
            var transition = new MyCustomTrianglesExample(Camera.main, new Color(.2f, .5f, 1), myTexture); // Instantiate your custom transition here
            transition.OnComplete(() => { Debug.Log("ANIMATION FINISHED"); }); // Add callbacks as you like
            transition.Play(5f); // Play the transition for 5 seconds
        }

        private class MyCustomTrianglesExample : MaskedTransition
        {
            private readonly Texture2D _mask;

            /// <summary>
            /// The third argument becomes the mask, while null is passed to the base as the overlay
            /// texture.
            /// </summary>
            public MyCustomTrianglesExample(Camera camera = null, Color color = default(Color), Texture2D mask = null, FCTCallback onComplete = null) :
                base(camera, color, null, onComplete)
            {
                _mask = mask;
            }

            /// <inheritdoc />
            protected override Texture2D Mask => _mask;

            /// <inheritdoc />
            protected override void OnBeforeUpdate()
            {
                // Runs before the base sends _color to the material; summed over frames each
                // channel moves a quarter per second, so starting from (0.2, 0.5, 1) red and blue
                // climb while green falls.
                _color.r += Time.deltaTime / 4;
                _color.g -= Time.deltaTime / 4;
                _color.b += Time.deltaTime / 4;
            }
        }
    }
}
