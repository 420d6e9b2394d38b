/*
 * Declares a masked transition keyed to the resource "Masked/DiagonalGate"; constructor parameters
 * go unchanged to MaskedTransition, which does all the rendering work.
 */
using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;

namespace CYVANO.FancyCameraTransitions.Transitions
{
    public class DiagonalGate : MaskedTransition
    {
        internal DiagonalGate(Camera camera = null, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null) :
            base(camera, color, texture, onComplete)
        {
        }

        public override string TextureName
        {
            get { return "Masked/DiagonalGate"; }
        }
    }
}
