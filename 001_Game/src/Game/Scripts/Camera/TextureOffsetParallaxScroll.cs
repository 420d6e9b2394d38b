/*
 * Keeps a renderer locked to the camera on the chosen axes and scrolls its texture by how far the
 * camera has moved, which makes a parallax background. The start position is taken in Start. Every
 * LateUpdate then moves the object and sets the offset.
 */
using UnityEngine;

namespace Game.Scripts.Camera {
  public class TextureOffsetParallaxScroll : MonoBehaviour {
    private static readonly int MainTexture = Shader.PropertyToID("_MainTexture");

    public Vector2 offsetDelta = new Vector2(0.01f, 0.01f);

    public bool followXAxi = true;

    public bool followYAxi = true;

    public Transform cameraTr;

    public float offsetX;

    private Vector2 _cameraInitialPos;

    private Renderer _renderer;

    private Transform _tr;

    private void Start() {
      if(!cameraTr) {
        // Falls back to the main camera when none is assigned.
        cameraTr = SelectorsManager.MainCamera.transform;
      }

      _cameraInitialPos = cameraTr.transform.position;
      _renderer = GetComponent<Renderer>();
      _tr = transform;
    }

    /// <summary>
    /// Running in LateUpdate reads the camera position after any movement done in Update.
    /// </summary>
    private void LateUpdate() {
      if(!_renderer) {
        return;
      }

      Vector3 cameraPosition = cameraTr.position;
      Vector3 position = _tr.position;

      if(followXAxi) {
        position.x = cameraPosition.x;
      }

      if(followYAxi) {
        position.y = cameraPosition.y;
      }

      _tr.position = position;

      // Multiplying two Vector2 values works per component, so a camera 100 units right of its
      // start with offsetDelta.x 0.01 gives x offset 1.0, while offsetX shifts only x.
      var offset = new Vector2(cameraPosition.x - _cameraInitialPos.x + offsetX, cameraPosition.y - _cameraInitialPos.y) * offsetDelta;
      // Renderer.material gives this renderer its own material instance, so other objects sharing
      // the material are not scrolled.
      _renderer.material.mainTextureOffset = offset;
    }
  }
}
