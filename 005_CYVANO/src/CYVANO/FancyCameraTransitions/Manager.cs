using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYVANO.FancyCameraTransitions
{
    [EditorBrowsable(EditorBrowsableState.Never)] public interface ITimeProvider
    {
         float DeltaTime { get; }
         float UnscaledDeltaTime { get; }
    }

    [EditorBrowsable(EditorBrowsableState.Never)] public struct TimeProvider : ITimeProvider
    {
        public float DeltaTime => Time.deltaTime;
        public float UnscaledDeltaTime => Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Internal object.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)] public interface IShaderProvider
    {
        Shader GetCutoffShader();
    }

    [EditorBrowsable(EditorBrowsableState.Never)] public struct ShaderProvider : IShaderProvider
    {
        const string CUTOFF_SHADER_NAME = "FancySceneTransitions/AlphaCutOff";
        public Shader GetCutoffShader() => Shader.Find(CUTOFF_SHADER_NAME);
    }

    /// <summary>
    /// Internal manager object.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)] public class Manager : MonoBehaviour
    {
        private static Manager _instance;
        private readonly Dictionary<ITransitionRender, Transition> _transitions = new Dictionary<ITransitionRender, Transition>();

        public static IShaderProvider ShaderProvider = new ShaderProvider();
        public static ITimeProvider TimeProvider = new TimeProvider();

        private static readonly CameraSettings defaultCameraSettings = new CameraSettings();

        #region Inspector Fields
        public Shader _MaskedShader;
        public Shader _DistortionShader;
        public Shader _BlurShader;
        public Shader _FramedShader;
        public Shader _PixelateShader;
        public Shader _FadeShader;
        #endregion

        #region Getters
        public static Manager Instance
        {
            get
            {
                if (_instance != null) return _instance;

                GameObject go = Instantiate(Resources.Load<GameObject>("FancyTransitionManager"));
                go.name = "[--FancyTransitionManager--]";
                _instance = go.GetComponent<Manager>();
                return _instance;
            }
        }

        public static Camera LoadCamera(Camera camera) => camera ? camera : Camera.main;
        #endregion

        #region CameraUtils
        public static Camera CreateNewCamera(CameraSettings providedSettings = null)
        {
            CameraSettings settings = providedSettings ?? defaultCameraSettings;

            Transform found = Instance.transform.Find("[--TemporaryCamera_{0}--]");
            if (found) return found.GetComponent<Camera>();

            Camera cam = new GameObject(string.Format("[--TemporaryCamera_{0}--]", GenerateRandomHash())).AddComponent<Camera>();
            cam.transform.SetParent(Instance.transform);

            ApplySettingsToCamera(cam, settings);

            return cam;
        }

        public static void OnCameraComponentDestroyed(ITransitionRender render)
        {
            if (_instance == null) return;
            Instance.RemoveCameraReference(render);
        }

        private static void ApplySettingsToCamera(Camera camera, CameraSettings settings)
        {
            camera.depth = settings.depth;
            camera.clearFlags = settings.clearFlags;
            camera.cullingMask = settings.cullingMask;
            camera.orthographic = settings.orthographic;
            camera.fieldOfView = settings.fieldsOfView;
            camera.farClipPlane = settings.farClipPlane;
            camera.nearClipPlane = settings.nearClipPlane;
            camera.rect = settings.rect;
            camera.useOcclusionCulling = settings.useOcclusionCulling;
            camera.allowHDR = settings.allowHDR;
            camera.allowMSAA = settings.allowMMSAA;
            camera.targetDisplay = settings.targetDisplay;
#if UNITY_2018_3_OR_NEWER
            camera.allowDynamicResolution = settings.allowDynamicResolution;
#endif
        }

        private static ITransitionRender AppendCutoffComponent(UnityEngine.Component camera)
        {
            TransitionRender comp = camera.gameObject.GetComponent<TransitionRender>();
            if (comp != null) return comp;

            comp = camera.gameObject.AddComponent<TransitionRender>();

            Shader sh = ShaderProvider.GetCutoffShader();
            comp.SetTransitionMaterial(new Material(sh));

            return comp;
        }

        private static string GenerateRandomHash() => $"{DateTime.Now.Millisecond.ToString().GetHashCode():X}";
        #endregion

        #region Public
        public void Add(Transition transition, Camera cam = null)
        {
            cam = LoadCamera(cam);
            cam.enabled = true; // just in case...

            // Append camera component
            ITransitionRender render = AppendCutoffComponent(LoadCamera(cam));
            _transitions[render] = transition;
        }

        public void RemoveCameraReference(ITransitionRender render) =>_transitions.Remove(render);
        #endregion

        #region Events
        private void Awake() => DontDestroyOnLoad(this);
        private void OnEnable() => SceneManager.sceneLoaded += OnSceneLoaded;
        private void OnDisable() => SceneManager.sceneLoaded -= OnSceneLoaded;
        protected void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Dictionary<ITransitionRender, Transition>.KeyCollection keys = _transitions.Keys;
            for (int i = keys.Count - 1; i > -1; i--)
            {
                ITransitionRender key = keys.ElementAt(i);
                _transitions[key].OnSceneChanged(scene.name, scene.buildIndex, mode);
            }
        }

        private void Update()
        {
            Dictionary<ITransitionRender, Transition>.KeyCollection keys = _transitions.Keys;
            for (int i = keys.Count - 1; i > -1; i--)
            {
                ITransitionRender key = keys.ElementAt(i);
                Transition transition = _transitions[key];
                float time = transition.IsUnscaled ? TimeProvider.UnscaledDeltaTime : TimeProvider.DeltaTime;
                transition.Tick(time);
            }
        }
        #endregion
    }
}
