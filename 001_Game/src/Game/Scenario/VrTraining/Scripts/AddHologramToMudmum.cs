/*
 * Turns the assigned sprite object into a hologram by adding a HologramComponent whenever this
 * component is enabled.
 */
using Game.Common.Shaders;
using UnityEngine;

namespace Game.Scenario.VrTraining.Scripts
{
    public class AddHologramToMudmum : MonoBehaviour
    {
        public GameObject mudmumSpriteGameObject;
        public float hologramAnimationDuration = 3f;
        
        /// <summary>
        /// Every enable adds another component, set to a shared material and the configured
        /// duration.
        /// </summary>
        private void OnEnable()
        {
            HologramComponent hologramComponent = mudmumSpriteGameObject.AddComponent<HologramComponent>();
            hologramComponent.materialType = Hologram.MaterialType.Shared;
            hologramComponent.duration = hologramAnimationDuration;
        }
    }
}
