/*
 * Checks, at most once per interval, whether a grounded selector's position lies on a collider in
 * the cliff layer. IsOverlapping adds up frame time and probes only once checkInterval seconds
 * have built up; it returns null between probes, while airborne, or without a selector.
 * IsForcedOverlapping probes immediately. NeedsToSendToBack flags cliffs whose name contains
 * "back", whatever its letter case.
 */
using Entities.Services.Time;
using UnityEngine;

namespace Game.Combat.Common.Scripts.Behaviours
{
    public struct CliffOverlapChecker
    {
        public readonly  float    checkInterval;
        public readonly  Selector selector;
        /// <summary>
        /// A mutable field inside a struct: the checker must be kept in a non-readonly variable, or
        /// each call works on a copy and the added-up time is lost.
        /// </summary>
        private          float _timeSinceChecked;

        public CliffOverlapChecker(Selector selector, float checkInterval = 0.1f)
        {
            this.selector           = selector;
            this.checkInterval      = checkInterval;
            // Starts above the interval so that the first IsOverlapping call probes at once. For
            // example, an interval of 0.1 starts at 1.1.
            _timeSinceChecked = checkInterval + 1f;
        }

        public Collider2D IsOverlapping()
        {
            // The timer does not advance while airborne, so landing resumes from the time built up
            // before the jump.
            if (selector == null || selector.IsInAir) return null;
            _timeSinceChecked += TimeService.DeltaTime;
            if (_timeSinceChecked < checkInterval) return null;
            // Resets the timer to zero, so with an interval of 0.1 the next probe happens once at
            // least 0.1 s of frames have added up.
            _timeSinceChecked = 0;
            return OverlapPointWithCliff();
        }

        public Collider2D IsForcedOverlapping()
        {
            return selector == null ? null : OverlapPointWithCliff();
        }

        private Collider2D OverlapPointWithCliff()
        {
            return Physics2D.OverlapPoint(selector.Position, CombatLayers.CLIFF_LAYER_MASK);
        }

        public static bool NeedsToSendToBack(Collider2D cliffCollider)
        {
            return cliffCollider && cliffCollider.name.ToLower().Contains("back");
        }
    }
}
