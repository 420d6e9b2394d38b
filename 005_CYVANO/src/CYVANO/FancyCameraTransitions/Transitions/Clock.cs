/*
 * Defines a masked transition that reads its alpha mask from the resource "Masked/Clock"; the
 * shader, per-frame material updates and caching are all inherited from MaskedTransition.
 */
#region

using CYVANO.FancyCameraTransitions.Visual;
using UnityEngine;

#endregion

namespace CYVANO.FancyCameraTransitions.Transitions
{
    public class Clock : MaskedTransition
    {
        /// <inheritdoc />
        internal Clock(Camera camera = null, Color color = default(Color), Texture2D texture = null, FCTCallback onComplete = null) :
            base(camera, color, texture, onComplete)
        {

        }

        /// <inheritdoc />
        public override string TextureName
        {
            get { return "Masked/Clock"; }
        }
    }
}
