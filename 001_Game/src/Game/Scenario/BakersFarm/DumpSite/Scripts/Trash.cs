/*
 * Data-only component holding a front or back type and two sprite arrays; nothing in this class
 * reads them.
 */
using Game.Combat.Common.Scripts.CombatCorridorFlow;
using UnityEngine;

namespace Game.Scenario.BakersFarm.DumpSite.Scripts
{
    public class Trash : MonoBehaviour
    {
        public enum ElmenentType
        {
            FRONT,
            BACK
        }

        public ElmenentType type = ElmenentType.FRONT;
        public Sprite[] frontSprites;
        public Sprite[] backSprites;
    }
}
