using UnityEngine;

namespace Game.Common
{
    public static class MathUtil
    {
        /// <summary>
        /// Strict comparison: positions exactly maxDiff apart count as not aligned.
        /// </summary>
        public static bool AreYAligned(Transform transform1, Transform transform2, float maxDiff = 1f)
        {
            return AreYAligned(transform1.position.y, transform2.position.y, maxDiff);
        }

        public static bool AreYAligned(float positionOne, float positionTwo, float maxDiff)
        {
            return Mathf.Abs(positionOne - positionTwo) < maxDiff;
        }
    }
}
