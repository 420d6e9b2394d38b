/*
 * Groups a Color and an integer Scale as parameters for effect triggering.
 */
using UnityEngine;

namespace Game.Scripts.Components.EffectTriggerer
{
    public struct ParameterBundle
    {
        public Color Color;
        public int Scale;
    }
}
