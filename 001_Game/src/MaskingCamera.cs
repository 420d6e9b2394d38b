/*
 * Renders a child camera into a half-size render texture and publishes it as the global shader
 * texture _ReflectAlphaMask or _ShadowAlphaMask, chosen by maskingElement. A replacement shader is
 * applied when one is set. The texture is rebuilt on enable, on Reload, and in LateUpdate when the
 * parent camera's pixel size changes; disabling detaches and destroys it. ExecuteInEditMode makes
 * all of this run in the editor too.
 */
using UnityEngine;


[ExecuteInEditMode]
public class MaskingCamera : MonoBehaviour
{
    public enum MaskingElement { Reflect, Shadow }
    public MaskingElement maskingElement;
    public const string REFLECT_ALPHA_MASK = "_ReflectAlphaMask";
    public const string SHADOW_ALPHA_MASK = "_ShadowAlphaMask";
    public Shader _replacementShader;
    Camera _camera;
    Camera _parentCamera;

    /// <summary>
    /// Property IDs cached once, so SetGlobalTexture avoids a string lookup on each rebuild.
    /// </summary>
    static readonly int ReflectAlphaMask = Shader.PropertyToID("_ReflectAlphaMask");
    static readonly int ShadowAlphaMask = Shader.PropertyToID("_ShadowAlphaMask");

    /// <summary>
    /// A right shift of 1 halves each side: a 1920×1080 parent gives a 960×540 texture.
    /// </summary>
    const int _downResFactor = 1;
    /// <summary>
    /// The parent size at the last rebuild, compared each LateUpdate to detect resizing.
    /// </summary>
    int _lastWidth;
    int _lastHeight;

    Camera Camera
    {
        get
        {
            if (!_camera) _camera = GetComponent<Camera>();
            return _camera;
        }
    }


    Camera ParentCamera
    {
        get
        {
            // Requires this object to have a parent carrying a Camera; the texture size is taken
            // from it.
            if (!_parentCamera) _parentCamera = transform.parent.GetComponent<Camera>();
            return _parentCamera;
        }
    }

    void OnEnable()
    {
        GenerateRT();
        if (!_replacementShader) return;
        Camera.SetReplacementShader(_replacementShader, string.Empty);
    }


    void OnDisable()
    {
        // Unlinks and destroys the texture; it is generated again on enable.
        var oldRT = Camera.targetTexture;
        Camera.targetTexture = null;
        if (oldRT) DestroyImmediate(oldRT);
        Camera.ResetReplacementShader();
    }

    void LateUpdate()
    {
        // Size tracking runs only while a texture is attached, i.e. after OnEnable and before
        // OnDisable.
        if (!Camera.targetTexture) return;
        if (ParentCamera.pixelWidth != _lastWidth ||
            ParentCamera.pixelHeight != _lastHeight)
        {
            GenerateRT();
        }
    }


    public void Reload()
    {
        GenerateRT();
    }

    void GenerateRT()
    {
        // The old texture is detached before DestroyImmediate, so the camera never points at a
        // destroyed texture.
        if (Camera.targetTexture)
        {
            var oldRT = Camera.targetTexture;
            Camera.targetTexture = null;
            DestroyImmediate(oldRT);
        }

        Debug.Log(string.Format("[MASKING CAMERA] Generating RT {0}x{1}",
                        ParentCamera.pixelWidth, ParentCamera.pixelHeight));

        _lastWidth = ParentCamera.pixelWidth;
        _lastHeight = ParentCamera.pixelHeight;

        var cam = Camera;
        // 16-bit depth buffer at the reduced resolution.
        var rt = new RenderTexture(_lastWidth >> _downResFactor, _lastHeight >> _downResFactor, 16);
        // Point filtering and repeat wrap mean mask texels are sampled without blending.
        rt.filterMode = FilterMode.Point;
        rt.wrapMode = TextureWrapMode.Repeat;
        cam.targetTexture = rt;
        Shader.SetGlobalTexture(maskingElement == MaskingElement.Reflect ? ReflectAlphaMask : ShadowAlphaMask, Camera.targetTexture);
    }
}
