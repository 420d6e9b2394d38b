/*
 * Camera state that makes the camera group follow the player on each late update, aiming at a
 * point above the player at a fixed depth. The follow speed switches between a slow rate and a
 * fast rate depending on distance. When free camera limits exist, the lerped position is clamped
 * so the visible screen stays inside them. Initialize must run before any update because it
 * fetches the player, camera group and limits from SelectorsManager. The limits are read only
 * there, so a scene without them follows unclamped until Initialize runs again.
 */
using DG.Tweening;
using Game.Combat.Common;
using Game.Scripts.Camera;
using Game.Scripts.Camera.FreeCameraLimits;
using ElreZo.StateMachine;
using UnityEngine;

public class FollowingGameCharacterState : State
{
    private CameraGroup _cameraGroup;
    private Transform _playerTr;

    private Tweener _zoomIn;
    private Tweener _zoomOut;

    private IFreeCameraLimits _limits;
    private const float ZOOM_ANIMATION_TIME = .5f;
    private const float COMBAT_ZOOM_LEVEL = .9f;
    private const float NORMAL_ZOOM_LEVEL = 1;
    private const float SLOW_FOLLOW_SMOOTH_SPEED = 1.5f;
    private const float FAST_FOLLOW_SMOOTH_SPEED = 2.5f;
    /// <summary>
    /// In the follow methods Y is added to the player's height, while Z is used as the camera's
    /// absolute depth rather than as an offset.
    /// </summary>
    private const int FOLLOW_DELTA_Y = 9;
    private const int FOLLOW_DELTA_Z = -10;

    public override void Initialize(IState parent, Transform objectTr)
    {
        base.Initialize(parent, objectTr);

        _playerTr = SelectorsManager.Player.transform;
        _cameraGroup = SelectorsManager.CameraGroup;
        _limits = SelectorsManager.FreeCameraLimits;
    }

    public override void PerformEnter(DataBundle bundle)
    {
        base.PerformEnter(bundle);
    }

    public override void PerformLateUpdate()
    {
        if (_limits == null)
        {
            FollowPlayerWithoutCameraLimits();
            return;
        }

        FollowPlayerWithCameraLimits();
    }

    /// <summary>
    /// Moves a camera position so the screen's half-extents stay inside the limits. With
    /// applyFollowDeltaGap the follow offsets are added first, which also adds FOLLOW_DELTA_Z to
    /// the incoming z. Example: with Left 0, horizontal distance 8 and x 5, 5 - 8 &lt; 0, so x
    /// becomes 8.
    /// </summary>
    public Vector3 ClampPositionInsideCameraLimits(Vector3 finalPos, bool applyFollowDeltaGap = true)
    {
        if (applyFollowDeltaGap)
        {
            finalPos += new Vector3(0, FOLLOW_DELTA_Y, FOLLOW_DELTA_Z);
        }

        var bounds = ScreenBounds.Get(true);

        var verticalDistance = bounds.VerticalDistanceToCenter();
        var horizontalDistance = bounds.HorizontalDistanceToCenter();

        if (finalPos.x - horizontalDistance < _limits.Left)
        {
            finalPos.x = _limits.Left + horizontalDistance;
        }
        // Runs after the left check, so when the limits are narrower than the screen the right
        // edge decides x.
        if (finalPos.x + horizontalDistance > _limits.Right)
        {
            finalPos.x = _limits.Right - horizontalDistance;
        }
            
        if (finalPos.y + verticalDistance > _limits.Top)
        {            
            finalPos.y = _limits.Top - verticalDistance;
        }
        // Runs after the top check, so when the limits are shorter than the screen the bottom edge
        // decides y.
        if (finalPos.y - verticalDistance < _limits.Bottom)
        {
            finalPos.y = _limits.Bottom + verticalDistance;
        }

        return finalPos;
    }

    private void FollowPlayerWithoutCameraLimits()
    {
        var playerPos = _playerTr.position;
        var cameraPos = _cameraGroup.Position;

        var finalPos = new Vector3(playerPos.x, playerPos.y + FOLLOW_DELTA_Y, FOLLOW_DELTA_Z);

        // The speed is picked from the current camera-to-target distance, then multiplied by
        // deltaTime to give the lerp factor.
        var currentFollowingSpeed = GetFollowSpeed(Vector3.Distance(cameraPos, finalPos));

        _cameraGroup.LerpTo(finalPos, currentFollowingSpeed * Time.deltaTime);
    }

    private void FollowPlayerWithCameraLimits()
    {
        var playerPos = _playerTr.position;
        var cameraPos = _cameraGroup.Position;

        var finalPos = new Vector3(playerPos.x, playerPos.y + FOLLOW_DELTA_Y, FOLLOW_DELTA_Z);

        var currentFollowingSpeed = GetFollowSpeed(Vector3.Distance(cameraPos, finalPos));

        // The lerped result already contains the follow offsets, so it is clamped without adding
        // them again, and only the clamped point is assigned below.
        finalPos = _cameraGroup.LerpTo(finalPos, currentFollowingSpeed * Time.deltaTime, true);

        finalPos = ClampPositionInsideCameraLimits(finalPos, false);
        _cameraGroup.Position = finalPos;
    }

    private static float GetFollowSpeed(float distanceBetweenCameraAndPlayer)
    {
        // Beyond 20 units the factor is 2.5 per second, otherwise 1.5; at 60 fps a slow follow
        // uses a factor of 1.5 / 60 = 0.025 per frame.
        return distanceBetweenCameraAndPlayer > 20 
            ? FAST_FOLLOW_SMOOTH_SPEED 
            : SLOW_FOLLOW_SMOOTH_SPEED;
    }
    
    public override void PerformExit()
    {
        base.PerformExit();
    }

    //basic getters to perform stuff with DOTween
    private float OrthographicSizeGetter()
    {
        return _cameraGroup.OrthographicSize;
    }

    private void OrthographicSizeSetter(float value)
    {
        _cameraGroup.OrthographicSize = value;
    }

    private float CameraZoomGetter()
    {
        return _cameraGroup.OrthographicSize;
    }

    private void CameraZoomSetter(float value)
    {
        _cameraGroup.OrthographicSize = value;
    }
}
