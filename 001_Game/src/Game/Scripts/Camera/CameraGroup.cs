/*
 * Keeps a group of child cameras acting as one camera for size, position and viewport. Position
 * moves the group's own transform but keeps its z, and LerpTo builds smoothed, optionally rounded
 * moves on top of it. OrthographicSize writes one size to the main camera and to every cached
 * child camera. The child camera list is cached once in Awake or rebuilt in the editor by
 * OnValidate. After a letterbox pass, every child camera except the masking and background ones
 * copies the main camera's viewport rect, and then the masking camera reloads.
 */
using UnityEngine;

namespace Game.Scripts.Camera {
  public class CameraGroup : MonoBehaviour {
    /// <summary>
    /// Applied to all cameras from OnValidate, so editing it in the inspector resizes the cameras
    /// at once.
    /// </summary>
    [SerializeField, Tooltip("Only used in editor")]
    private float initialOrthographicSize = 11.25f;

    public MaskingCamera maskingCamera;

    public global::UnityEngine.Camera backgroundCamera;

    private global::UnityEngine.Camera _mainCamera;

    private Transform _tr;

    private global::UnityEngine.Camera[] _childCameras;

    private void Awake() {
      LoadCameras();
    }

    private void OnValidate() {
      // Passing true includes inactive cameras, unlike the runtime lookup in LoadCameras, and
      // GetComponentsInChildren also returns a camera on this object itself.
      _childCameras = GetComponentsInChildren<global::UnityEngine.Camera>(true);
      OrthographicSize = initialOrthographicSize;
    }

    private void LoadCameras() {

      // A list already filled by OnValidate is kept rather than replaced with the active-only
      // list.
      if(_childCameras != null) {
        return;
      }

      _childCameras = GetComponentsInChildren<global::UnityEngine.Camera>();
    }

    public global::UnityEngine.Camera mainCamera {
      get {
        // Resolved lazily to the first camera found on this object or under it, then cached.
        if(!_mainCamera) {
          _mainCamera = transform.GetComponentInChildren<global::UnityEngine.Camera>();
        }

        return _mainCamera;
      }
    }

    public Vector3 Position {
      get => _transform.position;
      set {
        // Only x and y can change, so setting (5, 3, 0) while at z = -10 gives (5, 3, -10).
        value.z = _transform.position.z;
        _transform.position = value;
      }
    }

    public float OrthographicSize {
      get => mainCamera.orthographicSize;
      set {
        mainCamera.orthographicSize = value;

        foreach(global::UnityEngine.Camera childCamera in _childCameras) {
          childCamera.orthographicSize = value;
        }
      }
    }

    /// <summary>
    /// Moves a fraction speed of the way from Position toward destination; dryRun returns the
    /// result without moving.
    /// </summary>
    public Vector3 LerpTo(Vector3 destination, float speed, bool dryRun = false, bool pixelPerfect = true) {
      Vector3 destinationPosition = Vector3.Lerp(Position, destination, speed);

      if(pixelPerfect) {
        // Rounds to two decimals, so a lerp result of 0.333 becomes Mathf.Round(33.3) / 100 =
        // 0.33.
        destinationPosition.x = Mathf.Round(destinationPosition.x * 100f) / 100f;
        destinationPosition.y = Mathf.Round(destinationPosition.y * 100f) / 100f;
      }

      if(!dryRun) {
        Position = destinationPosition;
      }

      return destinationPosition;
    }

    /// <summary>
    /// Caches transform on first use, and the Position getter and setter read it.
    /// </summary>
    private Transform _transform {
      get {
        if(!_tr) {
          _tr = transform;
        }

        return _tr;
      }
    }

    internal void OnLetterBoxDone() {
      UpdateCamRects();
      maskingCamera.Reload();
    }

    /// <summary>
    /// Includes the main camera itself, for which copying its own rect changes nothing.
    /// </summary>
    private void UpdateCamRects() {
      foreach(global::UnityEngine.Camera camChild in _childCameras) {
        if(camChild.gameObject == maskingCamera.gameObject) {
          continue;
        }

        if(camChild == backgroundCamera) {
          continue;
        }

        camChild.rect = mainCamera.rect;
      }
    }
  }
}
