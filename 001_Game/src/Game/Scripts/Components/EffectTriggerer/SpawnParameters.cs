/*
 * Parameters builds a fresh bundle from the inspector color and scale each time it is read, and
 * DefaultParameters gives white at scale 1.
 */
using UnityEngine;

namespace Game.Scripts.Components.EffectTriggerer
{
    public class SpawnParameters : MonoBehaviour
    {
        public ParameterBundle Parameters => new ParameterBundle()
        {
            Color = color,
            Scale = scale
        };

        public static ParameterBundle DefaultParameters =>
            new ParameterBundle()
        {
            Color = Color.white,
            Scale = 1
        };

        public Color color = Color.white;
        public int scale = 1;
    }
}
