using UnityEngine;

namespace Game.Combat.KungFuCircle
{
    /// <summary>
    /// The circle around a target: its child slots and the attack points its attackers share, so
    /// only a few attack at once.
    /// </summary>
    public class BattleGrid : MonoBehaviour
    {
        public int attackPoints = 2;

        internal int usedPoints;

        public int Id => GetInstanceID();

        public BattleGridSlot[] Slots => GetComponentsInChildren<BattleGridSlot>();
    }
}
