// Stand-in for EZ Camera Shake's CameraShaker: each shake fades in, then out, and while it lasts
// moves and turns the shaker's transform around its rest pose by Perlin noise scaled by its
// magnitude; roughness is how fast the noise runs.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>Shakes the transform it sits on; the last one enabled is the Instance.</summary>
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        private static readonly Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);

        private readonly List<Shake> _shakes = new List<Shake>();
        private Vector3 _restPosition;
        private Vector3 _restRotation;

        private class Shake
        {
            public float magnitude, roughness, fadeIn, fadeOut, time, seed;
            public Vector3 posInfluence, rotInfluence;
        }

        void Awake()
        {
            Instance = this;
            // Here the rest pose is the transform's local pose at Awake, whereas EZ Camera Shake
            // offsets the shake by its RestPositionOffset and RestRotationOffset fields, which are
            // zero by default.
            _restPosition = transform.localPosition;
            _restRotation = transform.localEulerAngles;
        }

        /// <summary>
        /// Returns nothing here, unlike EZ Camera Shake, whose ShakeOnce returns the shake instance
        /// it started.
        /// </summary>
        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime, DefaultPosInfluence, Vector3.one);
        }

        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime,
            Vector3 posInfluence, Vector3 rotInfluence)
        {
            _shakes.Add(new Shake
            {
                magnitude = magnitude, roughness = roughness, fadeIn = fadeInTime, fadeOut = fadeOutTime,
                seed = Random.Range(-100f, 100f), posInfluence = posInfluence, rotInfluence = rotInfluence
            });
        }

        void Update()
        {
            var position = Vector3.zero;
            var rotation = Vector3.zero;
            for (var i = _shakes.Count - 1; i >= 0; i--)
            {
                var shake = _shakes[i];
                shake.time += Time.deltaTime;
                var fade = shake.time < shake.fadeIn
                    ? shake.time / shake.fadeIn
                    : 1f - (shake.time - shake.fadeIn) / shake.fadeOut;
                if (fade <= 0f)
                {
                    _shakes.RemoveAt(i);
                    continue;
                }

                var tick = shake.time * shake.roughness;
                var noise = new Vector3(Mathf.PerlinNoise(tick, shake.seed) - 0.5f,
                    Mathf.PerlinNoise(shake.seed, tick) - 0.5f, Mathf.PerlinNoise(tick, tick + shake.seed) - 0.5f)
                    * (shake.magnitude * Mathf.Min(fade, 1f));
                position += Vector3.Scale(noise, shake.posInfluence);
                rotation += Vector3.Scale(noise, shake.rotInfluence);
            }

            transform.localPosition = _restPosition + position;
            transform.localEulerAngles = _restRotation + rotation;
        }
    }
}
