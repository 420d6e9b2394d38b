using UnityEngine;

namespace Game.Common
{
    public static class MathUtil
    {
        /// <summary>
        /// Strict comparison: positions exactly allowedOffset apart count as not aligned.
        /// </summary>
        public static bool AreYAligned(this Transform transform1, Transform transform2, float allowedOffset = 1f)
        {
            return AreYAligned(transform1.position.y, transform2.position.y, allowedOffset);
        }

        public static bool AreYAligned(float positionOne, float positionTwo, float maxDiff)
        {
            return Mathf.Abs(positionOne - positionTwo) < maxDiff;
        }
    }
}
