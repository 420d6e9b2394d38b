using UnityEngine;
using static Start.Scenes.Logo;

namespace Start.Prefabs
{
    /// <summary>
    /// The elements a combat scene places in the fight: a cliff the fighters fall into (with the
    /// point the player climbs back to), pickups, breakables, exploitable elements and hazards.
    /// </summary>
    public static class CombatElements
    {
        /// <summary>A cliff: a box on the Cliff layer, and its "RecoverPoint".</summary>
        public static BoxCollider2D Cliff(Vector3 center, Vector2 size, Vector3 recoverPoint)
        {
            var cliff = new GameObject("Cliff") { layer = LayerSettings.Layer("Cliff") };
            cliff.transform.position = center;
            var box = cliff.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            Child(cliff, "RecoverPoint").transform.position = recoverPoint;
            return box;
        }
    }
}
