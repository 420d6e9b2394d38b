using Outriders.Events;

namespace Game.Scripts.Components.ScenarioElementShake
{
    /// <summary>
    /// Base class for shaking events
    /// </summary>
    public class ScenarioShakeEvent
    {
        /// <summary>
        /// Applies force, which is a positive float, to the current shake force.
        /// </summary>
        public float force = 10; 
    }
}
