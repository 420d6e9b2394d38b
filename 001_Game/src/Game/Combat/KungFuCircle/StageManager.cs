using System.Collections.Generic;
using System.Linq;
using NonPlayableCharacters.Combat;
using UnityEngine;

namespace Game.Combat.KungFuCircle
{
    /// <summary>
    /// Keeps each attacker in the circle of its target's grid: while it can move it holds the
    /// nearest free slot, and each frame the attacks that fit in the grid's free attack points are
    /// granted. Leaving the circle (when hit or killed) gives the slot back; the attacker stays
    /// with its grid and takes a slot again once it can move, until it joins another grid or is
    /// destroyed.
    /// </summary>
    public class StageManager : MonoBehaviour
    {
        private static StageManager _instance;

        public static StageManager instance =>
            _instance ? _instance : _instance = new GameObject("StageManager").AddComponent<StageManager>();

        private readonly Dictionary<NpcCombatFSM, BattleGrid> _circles = new Dictionary<NpcCombatFSM, BattleGrid>();

        /// <summary>
        /// Does nothing when no grid has that id.
        /// </summary>
        public void AddAttacker(int gridId, NpcCombatFSM attacker)
        {
            var grid = FindObjectsOfType<BattleGrid>().FirstOrDefault(g => g.Id == gridId);
            if (!grid) return;
            _circles[attacker] = grid;
            if (attacker.Selector.CanMove) TakeNearestFreeSlot(attacker, grid);
        }

        public void LeaveCircle(NpcCombatFSM attacker)
        {
            ReleaseSlot(attacker);
        }

        public void ReleaseSlot(NpcCombatFSM attacker)
        {
            if (attacker.attachedSlot) attacker.attachedSlot.Occupant = null;
            attacker.attachedSlot = null;
        }

        public void ReleaseAttackPoints(NpcCombatFSM attacker, int points)
        {
            if (!_circles.TryGetValue(attacker, out var grid) || !grid) return;
            grid.usedPoints = Mathf.Max(0, grid.usedPoints - points);
        }

        /// <summary>
        /// Moves the attacker to a free slot connected to its own, chosen at random; false when it
        /// has no slot or none of the connected ones is free.
        /// </summary>
        public bool RequestMoveToConnectedSlot(NpcCombatFSM attacker)
        {
            if (!attacker.attachedSlot) return false;
            var free = attacker.attachedSlot.connectedSlots.Where(slot => slot && !slot.Occupant).ToArray();
            if (free.Length == 0) return false;
            Occupy(attacker, free[Random.Range(0, free.Length)]);
            return true;
        }

        private void Update()
        {
            foreach (var circle in _circles.ToList())
            {
                var attacker = circle.Key;
                var grid = circle.Value;
                if (!attacker || !grid)
                {
                    _circles.Remove(attacker);
                    continue;
                }

                // Out of the fight for now: inactive, dead, hurt, grabbed, in the ground or in the air.
                if (!attacker.isActiveAndEnabled || !attacker.Active || !attacker.Selector.CanMove)
                {
                    if (attacker.IsDead) ReleaseSlot(attacker);
                    continue;
                }
                if (!attacker.attachedSlot) TakeNearestFreeSlot(attacker, grid);
                var attack = attacker.GetRequestForAttack(grid);
                if (!attack.Valid || grid.usedPoints + attack.Weight > grid.attackPoints) continue;
                grid.usedPoints += attack.Weight;
                attack.Execute();
            }
        }

        private void TakeNearestFreeSlot(NpcCombatFSM attacker, BattleGrid grid)
        {
            var position = attacker.transform.position;
            var slot = grid.Slots.Where(s => !s.Occupant)
                .OrderBy(s => Vector3.Distance(s.Position, position))
                .FirstOrDefault();
            if (slot) Occupy(attacker, slot);
        }

        private static void Occupy(NpcCombatFSM attacker, BattleGridSlot slot)
        {
            if (attacker.attachedSlot) attacker.attachedSlot.Occupant = null;
            slot.Occupant = attacker;
            attacker.attachedSlot = slot;
        }
    }
}
