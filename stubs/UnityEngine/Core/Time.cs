// Stand-in for the Unity engine's Time: one frame is 1/60 s of game time times timeScale; fixed
// steps of fixedDeltaTime are taken as game time passes.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameLength = 1f / 60f;
        static float _fixedAccumulator;
        static bool _inFixedStep;
        static float _time, _deltaTime, _fixedTime;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Advances a fixed 1/60 s per simulated frame in this stub, unlike Unity, where it follows
        /// the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return _time - levelLoadTime; } }
        internal static float levelLoadTime;
        public static float fixedTime { get { return _fixedTime; } }
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        /// <summary>
        /// Returns the raw frame delta here with no smoothing, unlike Unity, which smooths
        /// deltaTime over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return _deltaTime; } }
        public static bool inFixedTimeStep { get { return _inFixedStep; } }

        /// <summary>Inside FixedUpdate these read the fixed step, as in the engine.</summary>
        public static float time { get { return _inFixedStep ? _fixedTime : _time; } }
        public static float deltaTime { get { return _inFixedStep ? fixedDeltaTime : _deltaTime; } }

        internal static void Reset()
        {
            _fixedAccumulator = 0f; _time = 0f; _deltaTime = 0f; _fixedTime = 0f; levelLoadTime = 0f;
            frameCount = 0; unscaledTime = 0f; unscaledDeltaTime = 0f; timeScale = 1f; fixedDeltaTime = 0.02f;
        }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = FrameLength;
            unscaledTime += FrameLength;
            _deltaTime = FrameLength * timeScale;
            _time += _deltaTime;
            _fixedAccumulator += _deltaTime;
        }

        internal static bool TakeFixedStep()
        {
            if (fixedDeltaTime <= 0f || _fixedAccumulator < fixedDeltaTime - 1e-6f) return false;
            _fixedAccumulator -= fixedDeltaTime;
            _fixedTime += fixedDeltaTime;
            _inFixedStep = true;
            return true;
        }

        internal static void EndFixedSteps() { _inFixedStep = false; }
    }
}
