/*
 * Adjusts sorting by a settable deltaSortingOrder, and can be enabled or disabled.
 */
using UnityEngine;

namespace Game.Scripts
{
    public interface IZIndexAdjuster
    {
        float deltaSortingOrder { get; set; }

        void Enable();

        void Disable();
    }
}
