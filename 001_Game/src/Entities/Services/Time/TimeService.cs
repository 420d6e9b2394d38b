/*
 * Routes every time query and time-scale change through a swappable ITimeProvider, which defaults
 * to one backed by Unity's clock. Initialize puts that default provider back and resets the scale
 * to 1.
 */
using UnityEngine;

namespace Entities.Services.Time
{
    public static class TimeService
    {
        private const float NormalTimescale = 1f;
        private const float SlowMotionDuration = 0.05f;
        private const float PausedTimescale = 0f;

        private static readonly ITimeProvider _defaultTimeProvider = DefaultTimeProvider();
        public static ITimeProvider TimeProvider = _defaultTimeProvider;

        public static void Initialize()
        {
            TimeProvider = _defaultTimeProvider;
            TimeScale = 1f;
        }

        public static ITimeProvider DefaultTimeProvider()
        {
            return new UnityTimeProvider();
        }

        public static float Time { get { return TimeProvider.Time; } }
        public static float DeltaTime { get { return TimeProvider.DeltaTime; } }
        public static float UnscaledDeltaTime { get { return TimeProvider.UnscaledDeltaTime; } }

        public static float TimeScale
        {
            get { return TimeProvider.TimeScale; }
            // The value goes to the current provider, so a replaced provider receives scale
            // changes instead of Unity.
            set { TimeProvider.TimeScale = value; }
        }

        /// <summary>
        /// Elapsed time on the provider's clock: a Time of 10.5 and a time of 8 give 2.5.
        /// </summary>
        public static float TimeSince(float time)
        {
            return TimeProvider.Time - time;
        }
    }
}
