/*
 * Forwards a letterbox-finished notification to an assigned CameraGroup and does nothing when none
 * is set.
 */
using UnityEngine;

namespace Game.Scripts.Camera {
  public class LetterBoxerLitener : MonoBehaviour {
    [SerializeField]
    private CameraGroup cameraGroup;

    public void OnLetterBoxDone() {
      if(cameraGroup) {
        cameraGroup.OnLetterBoxDone();
      }
    }
  }
}
