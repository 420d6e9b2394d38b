/*
 * Defines a masked transition with the mask "Masked/LinearHorizontal"; the constructor just
 * forwards its four arguments, and MaskedTransition performs every material update.
 */
using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;

namespace CYVANO.FancyCameraTransitions.Transitions
{
    public class LinearHorizontal : MaskedTransition
    {
        internal LinearHorizontal(Camera camera = null, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null) :
            base(camera, color, texture, onComplete)
        {
        }

        public override string TextureName
        {
            get { return "Masked/LinearHorizontal"; }
        }
    }
}
