using UnityEngine;

namespace CYVANO.FancyCameraTransitions
{
    /// <summary>
    /// Serializable so these values can be stored and edited in the Unity inspector; the defaults
    /// describe a camera that renders over others.
    /// </summary>
    [System.Serializable]
    public class CameraSettings
    {
        /// <summary>
        /// Sets the order in which the camera will be render.
        /// </summary>
        public float depth = 100f;
        /// <summary>
        /// Far Clip Plane.
        /// </summary>
        public float farClipPlane = 1000f;
        /// <summary>
        /// Near Clip Plane.
        /// </summary>
        public float nearClipPlane = 0.3f;
        /// <summary>
        /// Orthographic camera mode.
        /// </summary>
        public float orthographicSize = 5f;
        /// <summary>
        /// Field of View of the camera in perspective camera mode.
        /// </summary>
        public float fieldsOfView = 60f;
        /// <summary>
        /// Specify which parts of the scene will be drawn to the background by this camera; valid values are Skybox, SolidColor, Depth and Nothing.
        /// </summary>
        public CameraClearFlags clearFlags = CameraClearFlags.Depth;
        /// <summary>
        /// Serialized enable or not the orthographic camera mode.
        /// </summary>
        public bool orthographic = false;
        /// <summary>
        /// Allow to set the occlusion culling.
        /// </summary>
        public bool useOcclusionCulling = true;
        /// <summary>
        /// Allow to set the HDR for the camera.
        /// </summary>
        public bool allowHDR = true;
        /// <summary>
        /// Allow to set the MMSAA for the camera.
        /// </summary>
        public bool allowMMSAA = true;
        /// <summary>
        /// Allow to set the Dynamic Resolution for the camera.
        /// </summary>
        public bool allowDynamicResolution = false;
        /// <summary>
        /// Bitmask used to set which layers the camera will display.
        /// </summary>
        public int cullingMask = 1;
        /// <summary>
        /// Sets the display the camera's view will be rendered onto.
        /// </summary>
        public int targetDisplay = 0;
        /// <summary>
        /// The rect where the camera will be displayed on the screen.
        /// </summary>
        public Rect rect = new Rect(Vector2.zero, Vector2.one);
        /// <summary>
        /// Serialized rendering path to be used while rendering the camera.
        /// </summary>
        public RenderingPath renderingPath = RenderingPath.VertexLit;
        /// <summary>
        /// Target render texture.
        /// </summary>
        public RenderTexture renderTexture = null;
    }
}
