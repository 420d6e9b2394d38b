// Stand-in for the Unity engine's ContactFilter2D: which colliders a query keeps, by trigger and
// by layer. The depth and normal-angle filters hold their flags; no caller sets their ranges.
namespace UnityEngine
{
    /// <summary>Which colliders a query keeps.</summary>
    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;
        public bool useDepth;
        public bool useOutsideDepth;
        public bool useNormalAngle;
        public bool useOutsideNormalAngle;

        public void SetLayerMask(LayerMask mask)
        {
            layerMask = mask;
            useLayerMask = true;
        }

        internal bool Keeps(Collider2D c)
        {
            if (c.isTrigger && !useTriggers) return false;
            return !useLayerMask || (layerMask.value & (1 << c.gameObject.layer)) != 0;
        }
    }
}
