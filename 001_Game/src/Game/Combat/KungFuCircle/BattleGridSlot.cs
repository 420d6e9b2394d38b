using NonPlayableCharacters.Combat;
using UnityEngine;

namespace Game.Combat.KungFuCircle
{
    /// <summary>
    /// A place around a target for one attacker; an attacker may move on to a connected slot.
    /// </summary>
    public class BattleGridSlot : MonoBehaviour
    {
        public BattleGridSlot[] connectedSlots = new BattleGridSlot[0];

        public NpcCombatFSM Occupant { get; internal set; }

        public Vector3 Position => transform.position;
    }
}
