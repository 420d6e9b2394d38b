/*
 * Moves the camera group between sensor points. On enter it copies settings from
 * SelectorsManager.CameraSettings and snaps to the sensor point nearest the player. Later
 * "CameraPositionSensor" events start timed moves that also interpolate the orthographic size,
 * from its value at the start of the move to zoomInState. Between moves it eases toward camTarget.
 */
using System;
using Game.Scripts.Camera;
using Outriders.Events;
using ElreZo.StateMachine;
using UnityEngine;

/// <summary>
/// Camera state depending on sensors: the camera moves to sensors when gameCharacters pass across them
/// </summary>
public class DependingOnSensorsState : State
{
    public Transform camTarget;
    public Boolean moving;
    public Single initialZoomInState;
    
    public Single updateTimeToMove = 2;
    
    /// <summary>
    /// Orthographic size reached at the end of each timed move.
    /// </summary>
    public Single zoomInState = 9;
    
    private Single timeToMove;
    private Single currentTime;

    private Vector3 currentPos;
    private Transform playerPosition;

    private CameraPositionerSensor[] sensors;
    private CameraGroup _cameraGroup;
    
    private bool updateStarted;


    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);

        EventQueue.instance.AddListener("CameraPositionSensor",
            (myEvent) =>
            {
                // updateStarted stays false until the first PerformUpdate after entering, so
                // sensor events that arrive during entry do not restart the initial snap.
                if (updateStarted)
                {
                    MoveCameraTo(myEvent.data as Transform, updateTimeToMove);
                }
            }, false);
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);

        camTarget = SelectorsManager.CameraSettings.camTarget;
        updateTimeToMove = SelectorsManager.CameraSettings.updateTimeToMove;
        moving = SelectorsManager.CameraSettings.moving;
        initialZoomInState = SelectorsManager.CameraSettings.initialZoomInState;
        _cameraGroup = SelectorsManager.CameraGroup;
        
        currentPos = _cameraGroup.Position;
            
        currentTime = 0f;
        // Snaps to the nearest sensor point. MoveCameraTo with 0 sets currentTime to
        // updateTimeToMove, for example 2, against a timeToMove of 0. The first update fails 2 <=
        // 0 and places the camera at once.
        CameraToPositionSensors(0f);

        updateStarted = false;
    }

    public override void PerformUpdate()
    {
        updateStarted = true;
        if (moving)
        {
            if (currentTime <= timeToMove)
            {
                currentTime += Time.deltaTime;
                Single lerp = currentTime / timeToMove;

                _cameraGroup.Position = Vector3.Lerp(currentPos, camTarget.position, lerp);
                // Uses the same t as the position, so zoom and movement finish together.
                // Mathf.Lerp clamps t above 1.
                _cameraGroup.OrthographicSize = Mathf.Lerp(initialZoomInState, zoomInState, lerp);

                
            }
            else
            {
                _cameraGroup.Position = camTarget.position;

                currentTime = 0f;
                moving = false;
            }
        }
        else
        {
            // Frame-rate-dependent easing, so a moving camTarget keeps being followed.
            _cameraGroup.Position = Vector3.Lerp(_cameraGroup.Position, camTarget.position, 5f * Time.deltaTime);
        }
    }

    #region Helpers

    public override void PerformLateUpdate()
    {
        
    }

    /// <summary>
    /// Same nearest-point search as CameraManager: left/right points for horizontal sensors and
    /// up/down points for vertical ones, where the last and closest match sets the target.
    /// </summary>
    public void CameraToPositionSensors(Single timeToMoveStart)
    {
        playerPosition = SelectorsManager.Player.transform;

        // Points 10000 or more units away are never chosen.
        Single distance = 10000;
        sensors = FindObjectsOfType<CameraPositionerSensor>();

        foreach (var item in sensors)
        {
            if (!item.vertical)
            {
                if (Vector2.Distance(item.leftPos.position, playerPosition.position) < distance)
                {
                    distance = Vector2.Distance(item.leftPos.position, playerPosition.position);
                    camTarget = item.leftPos;
                    MoveCameraTo(item.leftPos, timeToMoveStart);
                }

                if (Vector2.Distance(item.rightPos.position, playerPosition.position) < distance)
                {
                    distance = Vector2.Distance(item.rightPos.position, playerPosition.position);
                    camTarget = item.rightPos;
                    MoveCameraTo(item.rightPos, timeToMoveStart);
                }
            }
            else if (item.vertical)
            {
                if (Vector2.Distance(item.upPos.position, playerPosition.position) < distance)
                {
                    distance = Vector2.Distance(item.upPos.position, playerPosition.position);
                    camTarget = item.upPos;
                    MoveCameraTo(item.upPos, timeToMoveStart);
                }

                if (Vector2.Distance(item.downPos.position, playerPosition.position) < distance)
                {
                    distance = Vector2.Distance(item.downPos.position, playerPosition.position);
                    camTarget = item.downPos;
                    MoveCameraTo(item.downPos, timeToMoveStart);
                }
            }
        }
    }

    private void MoveCameraTo(Transform target, Single moveTime)
    {
        timeToMove = moveTime;
        // The int cast truncates, so any time under 1 s, such as 0.5, counts as zero. Then
        // currentTime starts at updateTimeToMove. With updateTimeToMove 2 and moveTime 0.5, the
        // first update fails 2 <= 0.5 and snaps.
        currentTime = (int) moveTime == 0 ? updateTimeToMove : 0;
        camTarget = target;
        moving = true;
        // Zoom starts from the current size, so an interrupted move continues zooming from where
        // it was.
        initialZoomInState = _cameraGroup.OrthographicSize;
        currentPos =  _cameraGroup.Position;
    }
    
    #endregion
}
