// Stand-in for DOTween's EaseManager: the eased share of a tween's time for each ease.
using System;

namespace DG.Tweening.Core
{
    /// <summary>Evaluates an ease at a share of the duration (0 to 1).</summary>
    internal static class EaseManager
    {
        /// <summary>The overshoot of the Back eases, DOTween's default.</summary>
        const float Overshoot = 1.70158f;

        /// <summary>
        /// The Flash eases take their number of flashes from the overshoot, whose default makes a
        /// single run to the end: straight (Flash), speeding up (InFlash) or slowing down (OutFlash).
        /// </summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: t -= 1f; return t * t * t * t * t + 1f;
                case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.InFlash: return t * t;
                case Ease.OutFlash: return t * (2f - t);
                default: return t;
            }
        }
    }
}
