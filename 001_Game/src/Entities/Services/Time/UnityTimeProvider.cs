/*
 * Exposes Unity's global time values through the ITimeProvider interface.
 */
using UnityEngine;

namespace Entities.Services.Time
{
    public struct UnityTimeProvider : ITimeProvider
    {
        private float _startTime;

        public UnityTimeProvider(float startTime)
        {
            _startTime = startTime;
        }

        public float Time => UnityEngine.Time.time;

        public float DeltaTime => UnityEngine.Time.deltaTime;

        public float UnscaledDeltaTime => UnityEngine.Time.unscaledDeltaTime;

        public float TimeScale
        {
            get { return UnityEngine.Time.timeScale; }
            set
            {
                UnityEngine.Time.timeScale = value;
                // Keeps the physics step in proportion to the time scale: 1 gives the 0.02 second
                // base step and 0.5 gives 0.01.
                UnityEngine.Time.fixedDeltaTime = 0.02f * UnityEngine.Time.timeScale;
            }
        }
    }
}
