/*
 * Hands MaskedTransition the resource path "Masked/PixelatedSpiral" for its mask; construction
 * forwards every argument, and the base loads and applies the texture.
 */
using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;

namespace CYVANO.FancyCameraTransitions.Transitions
{
    public class PixelatedSpiral : MaskedTransition
    {
        internal PixelatedSpiral(Camera camera = null, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null) :
            base(camera, color, texture, onComplete)
        {
        }

        public override string TextureName
        {
            get { return "Masked/PixelatedSpiral"; }
        }
    }
}
