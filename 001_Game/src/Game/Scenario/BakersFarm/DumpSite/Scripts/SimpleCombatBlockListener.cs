/*
 * Corridor block listener that hides Tommy's object when its fight starts; DumpSiteCombatFinished
 * also calls DisableTommyCombatNpc directly when resuming at a checkpoint.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using UnityEngine;

namespace Game.Scenario.BakersFarm.DumpSite.Scripts
{
    public class SimpleCombatBlockListener : MonoBehaviour, ICorridorBlockListener
    {
        public GameObject tommyGameObject;

        public void OnStartPrepare()
        {
        }

        public void OnStartFight()
        {
            DisableTommyCombatNpc();
        }

        public void DisableTommyCombatNpc()
        {
            tommyGameObject.SetActive(false);
        }
    }
}
