/*
 * Holds the camera group at a fixed transform. Entering snaps the position to positionCamera and
 * sets the orthographic size to zoomValue. Each update then eases toward positionCamera at 2 ×
 * deltaTime, so the camera follows if that transform moves.
 */
using System;
using Game.Scripts.Camera;
using ElreZo.StateMachine;
using UnityEngine;

public class FixedPositionState : State
{
    public Transform positionCamera;

    public Int32 zoomValue;

    public Single updateTimeToMove;
    
    private CameraGroup _cameraGroup;

    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);
        _cameraGroup = SelectorsManager.CameraGroup;
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
        _cameraGroup.Position = positionCamera.position;
        // zoomValue is an integer, so only whole orthographic sizes can be set here.
        _cameraGroup.OrthographicSize = zoomValue;
    }
    
    public override void PerformUpdate()
    {
        _cameraGroup.Position = Vector2.Lerp(_cameraGroup.Position, positionCamera.position, 2f * Time.deltaTime);
    }

}
