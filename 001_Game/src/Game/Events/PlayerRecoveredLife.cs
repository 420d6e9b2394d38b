/*
 * Event data for a life recovery; set it up with SetProperties before reading recoveredLife.
 */
using Assets.Game.Combat.Common.LifeRecover;

using Game.Combat;

using UnityEngine;

namespace Game.Events
{
    public class PlayerRecoveredLife
    {
        public LifeRecover lifeRecover { get; private set; }
        public Selector affectedSelector { get; private set; }

        /// <summary>
        /// Rounds up: maxLife 75 with a 10 percent recover gives 7.5, and so 8.
        /// </summary>
        public int recoveredLife
            => Mathf.CeilToInt(affectedSelector.Character.maxLife * (lifeRecover.percentage / 100f));

        public void SetProperties(LifeRecover recover, Selector selector)
        {
            lifeRecover = recover;
            affectedSelector = selector;
        }
    }
}
