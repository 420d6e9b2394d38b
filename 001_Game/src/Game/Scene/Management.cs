/*
 * Central entry point for scene changes. Load and LoadPrevious fill the one shared
 * SceneChangeRequest, make it the current request, record the active scene as PreviousScene and
 * then either load the scene directly or run a camera transition. Each transition type has one
 * cached sequence that disables input, plays the effect, loads the scene asynchronously,
 * re-enables input and plays the effect backwards. The destination scene reads the request through
 * ConsumeCurrentRequest, which hands it over once and resets to the null request.
 */
using CYVANO.FancyCameraTransitions;
using CYVANO.FancyCameraTransitions.Transitions;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Game.Scene
{
    using Camera = UnityEngine.Camera;

    public static class Management
    {
        private static class SequenceStepsHolder
        {
            /// <summary>
            /// Built on first use of the holder and reused for every later transition of that type;
            /// None has no entry, so For(None) would throw KeyNotFoundException, which
            /// PerformSceneLoading avoids by loading None without animation.
            /// </summary>
            private static readonly Dictionary<TransitionType, Sequence> StepPairs =
                new Dictionary<TransitionType, Sequence>
                {
                    {TransitionType.FadeBlur, SequenceFor(TransitionType.FadeBlur)},
                    {TransitionType.Fade, SequenceFor(TransitionType.Fade)},
                    {TransitionType.ZigZagVertical, SequenceFor(TransitionType.ZigZagVertical)},
                    {TransitionType.Dissolve1, SequenceFor(TransitionType.Dissolve1)},
                    {TransitionType.DistortionSpikeHorizontal, SequenceFor(TransitionType.DistortionSpikeHorizontal)},
                };

            public static Sequence For(TransitionType transitionType)
            {
                return StepPairs[transitionType];
            }

            private static Sequence SequenceFor(TransitionType type)
            {
                void DisableInput()
                {
                    Services.Input.InputService.Disable();
                }

                void EnableInput()
                {
                    Services.Input.InputService.Enable();
                }

                // Step order matters: index 0 disables input, 1 plays the effect, 2 loads the
                // scene, 3 re-enables input and 4 plays the effect in reverse;
                // ChangeSceneWithAnimation patches index 2, since the scene name captured here
                // belongs to whatever request was current when the holder was built.
                return FCT.Sequence()
                    .AppendCallback(DisableInput)
                    .Append(TransitionFor(type), FadeDuration)
                    .LoadSceneAsync(_currentRequest.destinationSceneName)
                    .AppendCallback(EnableInput)
                    .Append(TransitionFor(type).SetBackwards(true), FadeDuration);
            }

            private static Transition TransitionFor(TransitionType type)
            {
                switch (type)
                {
                    case TransitionType.ZigZagVertical:
                        return EffectsCamera.FCT_ZigZagVertical(UnityEngine.Color.black);
                    case TransitionType.FadeBlur:
                        return EffectsCamera.FCT_FadeBlur(UnityEngine.Color.black);
                    case TransitionType.Fade:
                        return EffectsCamera.FCT_Fade(UnityEngine.Color.black);
                    case TransitionType.Dissolve1:
                        return EffectsCamera.FCT_DistortionSpikeHorizontal(UnityEngine.Color.black);
                    case TransitionType.DistortionSpikeHorizontal:
                        return EffectsCamera.FCT_DistortionSpikeHorizontal(UnityEngine.Color.black);
                    // Reached for None and for any value without its own case.
                    default:
                        return EffectsCamera.FCT_PixelatedSawTooth(UnityEngine.Color.black);
                }
            }
        }

        public enum TransitionType
        {
            None,
            ZigZagVertical,
            FadeBlur,
            Dissolve1,
            Fade,
            DistortionSpikeHorizontal,
        }

        private struct SequencePair
        {
            public Transition inTransition;
            public Transition outTransition;
        }

        private const float FadeDuration = .5f;


        private static readonly SceneChangeRequest _sceneChangeRequest = new SceneChangeRequest();
        private static readonly NullChangeRequest _nullChangeRequest = new NullChangeRequest();
        private static ISceneChangeRequest _currentRequest = _nullChangeRequest;

        /// <summary>
        /// Returns the pending request and resets to the null request, so a second read gets empty
        /// names; the returned object is the shared instance, which the next Load overwrites.
        /// </summary>
        public static ISceneChangeRequest ConsumeCurrentRequest
        {
            get
            {
                var request = _currentRequest;
                _currentRequest = _nullChangeRequest;
                return request;
            }
        }

        /// <summary>
        /// PreviousScene is read before PerformSceneLoading overwrites it: going from A to B sets
        /// it to A, and LoadPrevious from B loads A and sets it to B. The point id stored by the
        /// last request is passed on as the new one.
        /// </summary>
        public static void LoadPrevious(TransitionType transitionType = TransitionType.ZigZagVertical)
        {
            Load(PreviousScene, _sceneChangeRequest.destinationPointId, transitionType);
        }

        public static void LoadPrevious(ChangeSceneParameters parameters,
            string transitionId = "",
            TransitionType transitionType = TransitionType.ZigZagVertical)
        {
            Load(PreviousScene, parameters, _sceneChangeRequest.destinationPointId, transitionType);
        }

        public static void Load(string sceneName, string transitionId = "",
            TransitionType transitionType = TransitionType.ZigZagVertical)
        {
            _sceneChangeRequest.Init(sceneName, transitionId);
            PerformSceneLoading(transitionType);
        }

        public static void Load(string sceneName, ChangeSceneParameters parameters,
            string transitionId = "",
            TransitionType transitionType = TransitionType.ZigZagVertical)
        {
            _sceneChangeRequest.Init(sceneName, transitionId, parameters);
            PerformSceneLoading(transitionType);
        }

        private static void PerformSceneLoading(TransitionType transitionType)
        {
            _currentRequest = _sceneChangeRequest;
            // Captured before the load starts, while the active scene is still the one being left.
            PreviousScene = SceneManager.GetActiveScene().name;

            if (transitionType == TransitionType.None)
            {
                ChangeSceneWithoutAnimation();
            }
            else
            {
                ChangeSceneWithAnimation(transitionType);
            }
        }

        public static string PreviousScene { get; private set; }

        private static void ChangeSceneWithoutAnimation()
        {
            SceneManager.LoadScene(_currentRequest.destinationSceneName);
        }

        private static void ChangeSceneWithAnimation(TransitionType transitionType)
        {
            void OnFinished()
            {
                EffectsCamera.enabled = false;
            }

            EffectsCamera.enabled = true;
            var sequence = SequenceStepsHolder.For(transitionType);
            // Index 2 is the LoadSceneAsync step appended in SequenceFor.
            sequence.At<LoadSceneAsync>(2).sceneName = _currentRequest.destinationSceneName;
            sequence.Camera = EffectsCamera;
            sequence.OnComplete(OnFinished);
            sequence.Restart();
        }

        private static Sequence _cameraSequence;

        private static Sequence CameraSequence
        {
            get
            {
                if (_cameraSequence != null)
                    return _cameraSequence;

                _cameraSequence = FCT.Sequence();
                _cameraSequence.Camera = EffectsCamera;
                return _cameraSequence;
            }
        }

        private static Camera _effectsCamera;

        /// <summary>
        /// Created lazily and recreated if destroyed; it is moved to the root because
        /// DontDestroyOnLoad only keeps root objects, and a culling mask of 0 renders no layers,
        /// leaving only the transition effect.
        /// </summary>
        public static Camera EffectsCamera
        {
            get
            {
                if (_effectsCamera)
                    return _effectsCamera;

                _effectsCamera = Manager.CreateNewCamera();
                _effectsCamera.transform.SetParent(null);
                _effectsCamera.cullingMask = 0;
                var gameObject = _effectsCamera.gameObject;
                gameObject.name = "SceneTransitionCamera";
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
                return _effectsCamera;
            }
        }
    }
}
