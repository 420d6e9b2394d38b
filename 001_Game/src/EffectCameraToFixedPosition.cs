/*
 * Copies position, zoom and move time into the camera's FixedPositionState child and then switches
 * to that state. The values are written before GoToFixedPositionState so they are in place when
 * the state is entered.
 */
using UnityEngine;
using
    System.Collections;

public class EffectCameraToFixedPosition : Effect
{

    public Transform positionCamera;
    public int zoomValue;
    public float updateTimeToMove;


    public override void LaunchEffect()
    {
        CameraStatesManager cameraStatesManager = SelectorsManager.CameraStatesManager;
        cameraStatesManager.GetComponentInChildren<FixedPositionState>().positionCamera = positionCamera;
        cameraStatesManager.GetComponentInChildren<FixedPositionState>().zoomValue = zoomValue;
        cameraStatesManager.GetComponentInChildren<FixedPositionState>().updateTimeToMove = updateTimeToMove;
        cameraStatesManager.GoToFixedPositionState();
       
    }

    

    public override void ExecuteEffect()
    {
        base.ExecuteEffect();       
    }

}
