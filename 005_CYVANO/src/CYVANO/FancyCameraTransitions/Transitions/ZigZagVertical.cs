/*
 * Sets the mask resource of this MaskedTransition to "Masked/ZigZag-Vertical"; loading on first
 * access, caching and material updates come from the base.
 */
using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;

namespace CYVANO.FancyCameraTransitions.Transitions
{
    public class ZigZagVertical : MaskedTransition
    {
        internal ZigZagVertical(Camera camera = null, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null) :
            base(camera, color, texture, onComplete)
        {
        }

        public override string TextureName
        {
            get { return "Masked/ZigZag-Vertical"; }
        }
    }
}
