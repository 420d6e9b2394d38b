/*
 * Points a MaskedTransition at the resource "Masked/Noise2" for its mask; everything else, from
 * cutoff to colour, is handled by the base.
 */
using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;

namespace CYVANO.FancyCameraTransitions.Transitions
{
    public class Dissolve2 : MaskedTransition
    {
        internal Dissolve2(Camera camera = null, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null) :
            base(camera, color, texture, onComplete)
        {
        }

        public override string TextureName
        {
            get { return "Masked/Noise2"; }
        }
    }
}
