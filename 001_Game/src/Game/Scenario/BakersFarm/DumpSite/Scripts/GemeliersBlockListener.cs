/*
 * Corridor block listener that sets a static flag when its block starts preparing; nothing in this
 * class clears it again.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using UnityEngine;

namespace Game.Scenario.BakersFarm.DumpSite.Scripts
{
    public class GemeliersBlockListener : MonoBehaviour, ICorridorBlockListener
    {
        public static bool reachedBossCombatAtThisSession = false;

        public void OnStartPrepare()
        {
            reachedBossCombatAtThisSession = true;
        }

        public void OnStartFight()
        {
        }
    }
}
