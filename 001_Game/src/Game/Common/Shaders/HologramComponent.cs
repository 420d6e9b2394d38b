/*
 * Runs a hologram fade each time the object is enabled and cancels it on disable. The Operation is
 * built once, on the first enable, so later changes to type, duration or materialType do not
 * apply.
 */
using Game.Common.Shaders;

using UnityEngine;

using static Game.Common.Shaders.Hologram;

namespace Game.Common.Shaders
{
    public class HologramComponent : MonoBehaviour
    {
        public MaterialType materialType = MaterialType.Shared;
        public HologramType type = HologramType.Hologram1;
        
        [Range(1, 10)]
        public float duration = 1;

        private Operation _hologramOperation;

        private void OnEnable()
        {
            if(_hologramOperation == null)
            {
                var renderer = GetComponent<Renderer>();
                // Instance uses the renderer's own copy of the material; Shared alters the
                // material that every renderer using it shares.
                var material = materialType == MaterialType.Instance ? renderer.material : renderer.sharedMaterial;

                _hologramOperation = new Operation(material, type, duration);
            }
            
            _hologramOperation.Execute();
        }

        private void OnDisable()
        {
            _hologramOperation.Cancel();
        }
    }
}
