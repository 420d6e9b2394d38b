/*
 * Holds the rectangle that a free camera is bounded by. The bounds are read at Awake from four
 * child transforms named Left, Right, Top and Bottom. The left and right bounds use x, and the top
 * and bottom bounds use y. The same rectangle is drawn as a magenta gizmo while the object is
 * selected.
 */
using UnityEngine;

namespace Game.Scripts.Camera.FreeCameraLimits {
  public class StaticLimits : MonoBehaviour, IFreeCameraLimits {
    public float Left { get; set; }

    public float Right { get; set; }

    public float Top { get; set; }

    public float Bottom { get; set; }

    private void Awake() {
      Transform limitsTransform = transform;
      // Each named child must exist, since Find returns null and reading its position would then
      // throw.
      Left = limitsTransform.Find("Left").position.x;
      Right = limitsTransform.Find("Right").position.x;
      Top = limitsTransform.Find("Top").position.y;
      Bottom = limitsTransform.Find("Bottom").position.y;
    }

    private void OnDrawGizmosSelected() {
      Transform limitsTransform = transform;
      // With IsEditorPlaying returning false, the gizmo reads the child positions on each draw, so
      // moving a child in the editor moves the drawn box.
      bool isPlaying = IsEditorPlaying();
      float leftLimit = isPlaying ? Left : limitsTransform.Find("Left").position.x;
      float rightLimit = isPlaying ? Right : limitsTransform.Find("Right").position.x;
      float topLimit = isPlaying ? Top : limitsTransform.Find("Top").position.y;
      float bottomLimit = isPlaying ? Bottom : limitsTransform.Find("Bottom").position.y;

      // The two-argument Vector3 constructor puts every corner at z = 0.
      Vector3 topLeft = new Vector3(leftLimit, topLimit);
      Vector3 topRight = new Vector3(rightLimit, topLimit);
      Vector3 bottomLeft = new Vector3(leftLimit, bottomLimit);
      Vector3 bottomRight = new Vector3(rightLimit, bottomLimit);

      Gizmos.color = Color.magenta;
      Gizmos.DrawLine(topLeft, topRight);
      Gizmos.DrawLine(topRight, bottomRight);
      Gizmos.DrawLine(bottomRight, bottomLeft);
      Gizmos.DrawLine(bottomLeft, topLeft);
    }
    
    private static bool IsEditorPlaying() {
      return false;
    }
  }
}
