/*
 * Sets the mask resource of this MaskedTransition to "Masked/ZigZag-Horizontal"; loading on first
 * access, caching and material updates come from the base.
 */
using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;

namespace CYVANO.FancyCameraTransitions.Transitions
{
    public class ZigZagHorizontal : MaskedTransition
    {
        internal ZigZagHorizontal(Camera camera = null, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null) :
            base(camera, color, texture, onComplete)
        {
        }

        public override string TextureName
        {
            get { return "Masked/ZigZag-Horizontal"; }
        }
    }
}
