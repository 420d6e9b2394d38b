using CYVANO.FancyCameraTransitions;
using UnityEngine;

namespace Start.Cyvano
{
    /// <summary>
    /// What the camera transitions' demo scenes share: the "FancyTransitionManager" prefab that
    /// Manager loads, the scene's main camera, and the log of what the transitions do.
    /// </summary>
    public static class CyvanoDemo
    {
        static GameObject prefab;

        /// <summary>Registers (once) the prefab Manager.Instance loads: a Manager with the shaders its transitions draw with.</summary>
        public static void RegisterManager()
        {
            if (prefab != null) return;
            prefab = new GameObject("FancyTransitionManager");
            var manager = prefab.AddComponent<Manager>();
            manager._MaskedShader = Shader.Find("FancySceneTransitions/Masked");
            manager._DistortionShader = Shader.Find("FancySceneTransitions/Distortion");
            manager._BlurShader = Shader.Find("FancySceneTransitions/Blur");
            manager._FramedShader = Shader.Find("FancySceneTransitions/Framed");
            manager._PixelateShader = Shader.Find("FancySceneTransitions/Pixelate");
            manager._FadeShader = Shader.Find("FancySceneTransitions/Fade");
            EngineLoop.AddResource("FancyTransitionManager", prefab);
        }

        /// <summary>The camera tagged MainCamera, which Camera.main finds.</summary>
        public static Camera MainCamera()
        {
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
            var camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            return camera;
        }

        /// <summary>Adds the log that prints the transitions, the scene loads and the demo's texts.</summary>
        public static TransitionLog Log()
        {
            return new GameObject("TransitionLog").AddComponent<TransitionLog>();
        }
    }
}
