/*
 * Declares a masked transition whose only setting is the mask resource "Masked/Spiral", loaded and
 * cached by MaskedTransition on first use.
 */
using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;

namespace CYVANO.FancyCameraTransitions.Transitions
{
    public class Spiral : MaskedTransition
    {
        internal Spiral(Camera camera = null, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null) :
            base(camera, color, texture, onComplete)
        {
        }

        public override string TextureName
        {
            get { return "Masked/Spiral"; }
        }
    }
}
