using Game.Combat.KungFuCircle;
using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The battle grid RastCombat instantiates under the player: six slots around him (in front
    /// and behind, and above and below each side), each connected to its neighbours on the same
    /// side and to the one facing it, with two attack points for the attackers that hold them.
    /// </summary>
    public static class BattleCircle
    {
        public static GameObject Prefab()
        {
            var grid = new GameObject("BattleGrid");
            grid.AddComponent<BattleGrid>().attackPoints = 2;
            var slots = new BattleGridSlot[6];
            for (int i = 0; i < 6; i++)
            {
                int side = i < 3 ? 1 : -1, row = i % 3 - 1;
                slots[i] = Child(grid, "Slot" + i).AddComponent<BattleGridSlot>();
                slots[i].transform.localPosition = new Vector3(side * (row == 0 ? 2.5f : 3.5f), row * 1.5f);
            }
            for (int i = 0; i < 6; i++)
            {
                int first = i < 3 ? 0 : 3;
                slots[i].connectedSlots = new[] { slots[first + (i + 1) % 3], slots[first + (i + 2) % 3], slots[(i + 3) % 6] };
            }
            EngineLoop.AddResource("Combat/BattleGrid", grid);
            return grid;
        }
    }
}
