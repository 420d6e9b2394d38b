/*
 * Base for anything a wave spawns at a chosen moment: before the fight, when it starts, or once
 * enough enemies are defeated. Subclasses implement the three entry points and use the protected
 * checks to react only at their moment.
 */
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public abstract class SpawnDefinition : MonoBehaviour
    {
        public enum SpawnMoment
        {
            WHEN_FIGHT_STARTS,
            BEFORE_FIGHT,
            BASED_ON_DEFEATED_ENEMIES
        }
        
        public enum SpawnStrategy
        {
            SPAWN_AND_COMBAT,
            WAITING_FOR_NEAR_ENEMY,
            CUSTOM
        }

        public SpawnMoment spawnMoment;
        public SpawnStrategy spawnStrategy;
        /// <summary>
        /// Detection radius for WAITING_FOR_NEAR_ENEMY, 20 by default.
        /// </summary>
        public int seekRadius = 20;
        public int appearWhenDefeatedCountEqualOrMore;

        protected bool _spawned;
        public abstract bool IsDefeated { get; }
        public abstract void Prepare();
        public abstract void StartFight();
        public abstract void SpawnDuringFight(int defeatedCount);

        public virtual void ToggleGameObject(bool status)
        {
            gameObject.SetActive(status);
        }

        protected bool ShouldBePrepared()
        {
            return spawnMoment == SpawnMoment.BEFORE_FIGHT;
        }
        
        protected bool ShouldStartWithFight()
        {
            return spawnMoment == SpawnMoment.WHEN_FIGHT_STARTS;
        }
        
        /// <summary>
        /// With a threshold of 3, a defeatedCount of 2 gives false and 3 or more gives true; a
        /// threshold of 0 passes at the first check.
        /// </summary>
        protected bool ShouldBeStartedDuringFight(int defeatedCount)
        {
            if (spawnMoment != SpawnMoment.BASED_ON_DEFEATED_ENEMIES)
            {
                return false;
            }
            
            if (defeatedCount < appearWhenDefeatedCountEqualOrMore)
            {
                return false;
            }

            return true;
        }
    }
}
