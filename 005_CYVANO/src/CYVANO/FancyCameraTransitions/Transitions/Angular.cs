/*
 * Declares a masked transition that adds nothing but its mask path, "Masked/Angular", which
 * MaskedTransition passes to Resources.Load on first use and then caches.
 */
using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;

namespace CYVANO.FancyCameraTransitions.Transitions
{
    public class Angular : MaskedTransition
    {
        internal Angular(Camera camera = null, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null) :
            base(camera, color, texture, onComplete)
        {
        }

        public override string TextureName
        {
            get { return "Masked/Angular"; }
        }
    }
}
