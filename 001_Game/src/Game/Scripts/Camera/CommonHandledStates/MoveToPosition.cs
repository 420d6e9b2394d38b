/*
 * Camera state handler that slides the camera group toward a target transform at a fixed speed and
 * raises a callback on arrival. The target position is captured once when the state is entered.
 */
using Game.Scripts.Camera.StateMachine;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Scripts.Camera.CommonHandledStates {
  public class MoveToPosition : MonoBehaviour, Managed.IHandler {
    public float speed = 40f;

    public Transform targetPosition;
    public UnityEvent onReachTargetCallback;

    private CameraGroup _cameraGroup;
    private Vector3 _targetPosition;

    public void OnEnter(CameraGroup cameraGroup) {
      // The group comes from SelectorsManager, not from the argument.
      _cameraGroup = SelectorsManager.CameraGroup;
      _targetPosition = targetPosition.position;
    }

    public void OnUpdate(CameraGroup cameraGroup) {
      // At speed 40 and 60 frames per second each step covers about 0.67 units, without
      // overshooting.
      _cameraGroup.Position = Vector3.MoveTowards(_cameraGroup.Position, _targetPosition, Time.deltaTime * speed);
      Vector3 cameraPosition = _cameraGroup.Position;
      // The z of the target is used so the distance check only looks at x and y, since the
      // Position setter keeps the group's own z.
      cameraPosition.z = _targetPosition.z;

      // Once within range, this snaps and invokes the callback on every update until the state is
      // left.
      if(Vector3.Distance(cameraPosition, _targetPosition) < 0.01f) {
        _cameraGroup.Position = _targetPosition;
        onReachTargetCallback.Invoke();
      }
    }

    public void OnExit(CameraGroup cameraGroup) {}
  }
}
