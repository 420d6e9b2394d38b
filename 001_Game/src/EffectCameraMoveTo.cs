/*
 * Configures the in-game cinematic camera state: moves it to target over timeToMove when a target
 * is set, and, when zoomAble, sets its zoom over zoomTime and CinematicCameraState's static zoom;
 * no state switch is made here.
 */
using UnityEngine;

public class EffectCameraMoveTo : Effect
{
    public Transform target;
    public float timeToMove;
    public bool zoomAble;
    public float zoom;
    public float zoomTime;

    public override void LaunchEffect()
    {
        CameraStatesManager cameraStatesManager = SelectorsManager.CameraStatesManager;
        if (target)
        {
            cameraStatesManager.InGameCinematicState.SetDestination(target, timeToMove);
        }
       
        if (zoomAble)
        {
            cameraStatesManager.InGameCinematicState.SetZoom(zoom, zoomTime);
            CinematicCameraState.SetZoom(zoom);
        }
    }
}
