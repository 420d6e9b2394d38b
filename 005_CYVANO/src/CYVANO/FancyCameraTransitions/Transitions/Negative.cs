/*
 * Drives the shared blur shader instead of a mask: each update switches lerping off and sends
 * Progress, or 1 minus Progress when backward, as the blur amount.
 */
#region

using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;

#endregion

namespace CYVANO.FancyCameraTransitions.Transitions
{
    public class Negative : Transition
    {
        private static Shader _shader;

        internal Negative(Camera camera = null, FCTCallback onComplete = null) :
            base(camera, Color.white, onComplete)
        {
        }

        protected override void Update(ITransitionRender transitionRender)
        {
            // Example: a backward run at Progress 0.3 sends a blur amount of 0.7.
            float value = _backward ? (1.0f - Progress) : Progress;
            transitionRender.SetInt("_LerpActivated", 0);
            transitionRender.SetFloat("_BlurAmount", value);
        }

        /// <inheritdoc />
        protected override Shader Shader
        {
            get { return Manager.Instance._BlurShader; }
        }
    }
}
