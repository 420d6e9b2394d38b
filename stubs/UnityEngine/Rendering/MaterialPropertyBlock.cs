// Stand-in for the Unity engine's MaterialPropertyBlock: per-renderer property values that
// override its material's without copying the material.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Property values a renderer draws with on top of its shared material.</summary>
    public sealed class MaterialPropertyBlock
    {
        internal Dictionary<int, object> values = new Dictionary<int, object>();

        public void SetVector(int nameID, Vector4 value) { values[nameID] = value; }
        public Vector4 GetVector(int nameID) { return values.TryGetValue(nameID, out var v) && v is Vector4 vec ? vec : default(Vector4); }
        public void SetTexture(int nameID, Texture value) { values[nameID] = value; }
    }
}
