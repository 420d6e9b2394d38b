/*
 * Camera state that hands its enter, update and exit calls to a pluggable IHandler, passing the
 * owning CameraGroup. The handler comes from the data bundle on the first enter and is cleared on
 * exit, so each enter after an exit reads a new handler from its bundle.
 */
using Game.Scripts.Camera;
using ElreZo.StateMachine;
using UnityEngine;

namespace Game.Scripts.Camera.StateMachine {
  public class Managed : State {
    public interface IHandler {
      void OnEnter(CameraGroup cameraGroup);

      void OnUpdate(CameraGroup cameraGroup);

      void OnExit(CameraGroup cameraGroup);
    }

    private IHandler _currentHandler;
    private CameraGroup _cameraGroup;

    public override void Initialize(IState parent, Transform objectTr) {
      base.Initialize(parent, objectTr);
      // The CameraGroup must sit exactly three parents above this state's transform.
      _cameraGroup = transform.parent.parent.parent.GetComponent<CameraGroup>();
    }

    public override void PerformEnter(DataBundle bundle) {
      base.PerformEnter(bundle);

      if(_currentHandler == null) {
        // An object that is not an IHandler gives null, and the ?. calls below then skip all
        // handler work.
        _currentHandler = bundle.GetObject() as IHandler;
      }

      _currentHandler?.OnEnter(_cameraGroup);
    }

    public override void PerformUpdate() {
      base.PerformUpdate();
      _currentHandler?.OnUpdate(_cameraGroup);
    }

    public override void PerformExit() {
      base.PerformExit();

      _currentHandler?.OnExit(_cameraGroup);
      // Clearing here lets the next PerformEnter read a handler from its bundle again.
      _currentHandler = null;
    }
  }
}
