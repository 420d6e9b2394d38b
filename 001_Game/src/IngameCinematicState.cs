/*
 * Camera state for in-game cinematics that moves the camera group from its current position to a
 * target over a set time, and can also tween the orthographic size. SetDestination and SetZoom
 * record start values and reset progress counters, which PerformUpdate then advances by deltaTime
 * divided by the duration. The camera group is fetched lazily on each entry point, so the setters
 * also work before the state is entered.
 */
using Game.Scripts.Camera;
using ElreZo.StateMachine;
using UnityEngine;
using Game.Scripts;

public class IngameCinematicState : State
{

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        LoadCameraGroup();

        // A positive value is the zoom last produced, so it is applied again; zero means no zoom
        // has been computed yet.
        if (newOrthoZoom > 0)
        {
            _cameraGroup.OrthographicSize = newOrthoZoom;
        }

        newOrthoZoom = zoomInitial;

    }

    private void LoadCameraGroup()
    {
        if (_cameraGroup) return;
        _cameraGroup = SelectorsManager.CameraGroup;
    }

    public override void PerformUpdate()
    {
        LoadCameraGroup();

        // A duration of zero snaps straight to the target.
        if (timeToReachTarget == 0)
        {
            _cameraGroup.Position = target;
        }
        else
        {
            // Example: a 2 s move at 60 fps adds about 0.0083 per frame and reaches 1 after 120
            // frames; Lerp clamps any t above 1.
            t += Time.deltaTime / timeToReachTarget;
            _cameraGroup.Position = Vector3.Lerp(startPosition, target, t);
        }

        // While z is still 0 right after SetZoom, the starting size is applied; after that the
        // size is interpolated until z reaches 1.
        if (ableToUseZoom && z != 0)
        {
            newOrthoZoom = Mathf.Lerp(zoomInitial, zoomFinal, z);
            _cameraGroup.OrthographicSize = newOrthoZoom;
            if (z >= 1)
            {
                ableToUseZoom = false;
            }

        }
        else if (ableToUseZoom && z == 0)
        {
            newOrthoZoom = zoomInitial;
            _cameraGroup.OrthographicSize = newOrthoZoom;
        }

        z += Time.deltaTime / timeToReachZoom;

    }

    public override void PerformLateUpdate()
    {
        if (ableToUseZoom)
        {
            // Applies the computed size again after all Update calls of the frame.
            _cameraGroup.OrthographicSize = newOrthoZoom;
        }
    }

    public void SetDestination(Transform destination, float time)
    {
        LoadCameraGroup();

        t = 0;

        startPosition = _cameraGroup.Position;
        timeToReachTarget = time;
        var pos = destination.position;
        // Depth is fixed at -10, whatever the destination's z.
        target = new Vector3(pos.x, pos.y, -10);

    }

    public void SetZoom(float zoom, float time)
    {
        LoadCameraGroup();

        ableToUseZoom = true;
        z = 0;
        zoomInitial = _cameraGroup.OrthographicSize;
        timeToReachZoom = time;
        zoomFinal = zoom;
    }

    private float timeToReachTarget;
    private float timeToReachZoom;
    private float t;
    private float z;
    private float zoomFinal;
    private float zoomInitial;
    private float newOrthoZoom;

    private Vector3 startPosition;

    private CameraGroup _cameraGroup;
    private Vector3 target;

    private bool ableToUseZoom;
}
