/*
 * Holds a linked enemy definition and a threshold; Trigger only sets alreadyTriggered, and later
 * calls change nothing.
 */
using UnityEngine;

namespace Game.Combat.Common.Scripts.CombatCorridorFlow
{
    public class EnemySupportDefinition : MonoBehaviour
    {
        public EnemyDefinition enemyDefinition;
        public int minimumEnemiesToAppear;
        public bool alreadyTriggered;

        public void Trigger()
        {
            if (alreadyTriggered)
            {
                return;
            }

            alreadyTriggered = true;
        }
    }
}
