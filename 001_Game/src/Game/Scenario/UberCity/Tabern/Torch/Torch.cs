/*
 * Makes a torch's mask pulse while the component is enabled, and turns the torch's child particle
 * emission and the Mask child on and off with OnEnable and OnDisable. Awake caches both and starts
 * them off.
 */
using UnityEngine;

namespace Game.Scenario.UberCity.Tabern.Torch
{
    public class Torch : MonoBehaviour
    {
        private ParticleSystem.EmissionModule _particleSystem;
        private Transform _mask;

        private void Awake()
        {
            _particleSystem = transform.GetComponentInChildren<ParticleSystem>().emission;
            _mask = transform.Find("Mask");
            _particleSystem.enabled = false;
            _mask.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            _particleSystem.enabled = true;
            _mask.gameObject.SetActive(true);
        }

        private void OnDisable()
        {
            _particleSystem.enabled = false;
            _mask.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (Time.timeScale == 0)
                return;
            // Each frame adds cos(20·t)/200 to every scale axis. At t = 0 that is +0.005, and the
            // sign flips about every 0.157 s, so the mask grows and shrinks. A paused game
            // (timeScale 0) skips the change.
            var deltaToSum = Mathf.Cos(Time.time * 20) / 200f;
            var scale = _mask.localScale;
            scale.x += deltaToSum;
            scale.y += deltaToSum;
            scale.z += deltaToSum;
            _mask.localScale = scale;
        }
    }
}
