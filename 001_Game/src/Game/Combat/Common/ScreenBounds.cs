/*
 * Computes the main camera's visible world rectangle, and defines the Bounds struct that both this
 * and SceneLimits return, with containment, size and clamping helpers.
 */
using UnityEngine;

namespace Game.Combat.Common
{
    public static class ScreenBounds
    {
        public static Bounds Get(bool shakeIndependent = true)
        {
            var camera = SelectorsManager.MainCamera;
            // When shakeIndependent is true, the camera's local position is subtracted from every
            // point, so offsets from its parent don't move the bounds. Pass false to get the
            // bounds as currently rendered.
            var shakeDeltaPosition = shakeIndependent ? camera.transform.localPosition : Vector3.zero;
            var nearPlaneDistance = camera.nearClipPlane;

            // Viewport (0, 0) is bottom-left and (1, 1) is top-right; all three points are taken
            // at the near clip plane distance.
            var bottomLeft = camera.ViewportToWorldPoint(new Vector3(0, 0, nearPlaneDistance)) - shakeDeltaPosition;
            var topRight = camera.ViewportToWorldPoint(new Vector3(1, 1, nearPlaneDistance)) - shakeDeltaPosition;
            var center = camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, nearPlaneDistance)) - shakeDeltaPosition;
            // Arguments follow the constructor's order (left, right, top, bottom), and the Vector3
            // centre is converted to Vector2, dropping z.
            return new Bounds(bottomLeft.x, topRight.x, topRight.y, bottomLeft.y, center);
        }

        private static Vector3 ScreenShakeDeltaMovement(Transform mainCameraTransform)
            => mainCameraTransform.localPosition;
    }

    public struct Bounds
    {
        public readonly float left;
        public readonly float right;
        public readonly float top;
        public readonly float bottom;

        public Vector2 center;

        public Bounds(float left, float right, float top, float bottom, Vector2 center) 
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
            this.center = center;
        }

        /// <summary>
        /// Edges are inclusive, so a point exactly on a border counts as inside.
        /// </summary>
        public bool Contains(Vector2 point)
            => point.x >= left && point.x <= right && point.y >= bottom && point.y <= top;

        public float HorizontalDistanceToCenter()
            => Width() / 2;
        
        public float VerticalDistanceToCenter()
            => Height() / 2;

        public float Width()
            => right - left;
        
        public float Height()
            => top - bottom;

        /// <summary>
        /// Keeps a point at least distanceToMargins inside each edge and sets z to 0. With left 0
        /// and right 10, the default margin limits x to the range 3 to 7.
        /// </summary>
        public Vector3 Clamp(Vector3 point, float distanceToMargins = 3f)
            => new Vector3(
            Mathf.Clamp(point.x, left + distanceToMargins, right - distanceToMargins), 
            Mathf.Clamp(point.y, bottom + distanceToMargins, top - distanceToMargins)
            );
    }
}
