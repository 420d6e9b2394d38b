/*
 * Controls the large drakkar's presentation. It turns the engine sound and both dragon particle
 * emissions on or off together, switches the sprite's sorting layer between Scenario and Default,
 * and shows or hides the Shields and Cliff/Bottom children. Awake caches these children and starts
 * with the shields hidden.
 */
using Game.Combat.Common;
using Services.Audio;
using UnityEngine;

namespace Game.Scenario.UberCity.Vikings.Combat.Scripts.Components
{
    public class Drakkar : MonoBehaviour
    {
        //Scenario flags
        private ParticleSystem _dragonTopEmission;
        private ParticleSystem _dragonBottomEmission;
        
        //Moving layers
        private SpriteRenderer _spriteRenderer;
        
        //Enabling bottom cliff
        private GameObject _bottomCliff;
        private GameObject _shields;

        private void Awake()
        {
            var dragonRoot = transform.Find("Dragons");
            _dragonTopEmission = dragonRoot.GetChild(0).GetComponentInChildren<ParticleSystem>();
            _dragonBottomEmission = dragonRoot.GetChild(1).GetComponentInChildren<ParticleSystem>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _bottomCliff = transform.Find("Cliff/Bottom").gameObject;
            _shields = transform.Find("Shields").gameObject;
            ToggleShields(false);
        }

        public void SetEngineStatus(bool status)
        {
            AudioService.PlaySound(status
                ? "SFX_Ch4_Vikings_Drakkar_Large"
                : "SFX_Ch4_Vikings_Drakkar_Large_Stop");
            // EmissionModule is a struct view onto the particle system, so setting enabled on
            // these local copies still changes the systems.
            var topEmission = _dragonTopEmission.emission;
            var bottomEmission = _dragonBottomEmission.emission;
            topEmission.enabled = status;
            bottomEmission.enabled = status;
        }

        public void MoveToFront()
        {
            // MoveToFront and MoveToBack set the same physics layer and differ only in sorting
            // layer. Only MoveToFront shows the shields.
            gameObject.layer = CombatLayers.SCENARIO_LAYER_INDEX;
            _spriteRenderer.sortingLayerName = "Scenario";
            ToggleShields(true);
        }

        public void MoveToBack()
        {
            gameObject.layer = CombatLayers.SCENARIO_LAYER_INDEX;
            _spriteRenderer.sortingLayerName = "Default";
        }

        public void ToggleBottomCliff(bool status)
        {
            // Unity's overloaded null check lets the child be looked up again if the cached
            // reference is missing or destroyed.
            if (!_bottomCliff)
            {
                _bottomCliff = transform.Find("Cliff/Bottom").gameObject;
            }
            _bottomCliff.SetActive(status);
        }

        public void ToggleShields(bool status)
        {
            _shields.SetActive(status);
        }
    }
}
