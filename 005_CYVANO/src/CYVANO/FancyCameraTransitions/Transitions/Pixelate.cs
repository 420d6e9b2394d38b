/*
 * Renders pixelation with the shared pixelate shader, sending the stored colour and a pixel value
 * each update that follows Progress forward and 1 minus Progress backward.
 */
#region

using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;

#endregion

namespace CYVANO.FancyCameraTransitions.Transitions
{
    public class Pixelate : Transition
    {
       internal Pixelate(Camera camera = null, Color color = default(Color), FCTCallback onComplete = null) :
            base(camera, color, onComplete)
        {
        }

        /// <inheritdoc />
        protected override void Update(ITransitionRender transitionRender)
        {
            // A backward run at Progress 0.8 sends 0.2.
            float value = _backward ? (1.0f - Progress) : Progress;
            transitionRender.SetFloat("_PixelValue", value);
            transitionRender.SetColor("_Color", _color);
        }

        /// <inheritdoc />
        protected override Shader Shader
        {
            get { return Manager.Instance._PixelateShader; }
        }
    }
}
