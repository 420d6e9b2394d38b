using UnityEngine;

namespace Start.Prefabs
{
    /// <summary>
    /// The user layers that the project's tag and layer settings name and CombatLayers looks up:
    /// hurt boxes, feet, cliffs, pickables, walls and the scenario.
    /// </summary>
    public static class LayerSettings
    {
        static readonly string[] names =
        {
            "Scenario", "HurtBox", "InteractiveElements", "Feet", "Shadow", "Cliff", "ObjectReflect",
            "ReflectingSurface", "Pickable", "InvisibleAirHitWall", "Wall", "WallPlayer",
        };

        /// <summary>Names the layers from 8 on, as the settings do before any scene runs.</summary>
        public static void Define()
        {
            for (int i = 0; i < names.Length; i++) LayerMask.Define(8 + i, names[i]);
        }

        public static int Layer(string name)
        {
            Define();
            return LayerMask.NameToLayer(name);
        }
    }
}
