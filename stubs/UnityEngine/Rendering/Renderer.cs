// Stand-in for the Unity engine's Renderer: the base of what draws an object, with its materials,
// sorting, property block and whether a camera sees it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Draws its object with its materials; the derived renderers give its bounds.</summary>
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[1];
        [SerializeField] bool m_Enabled = true;
        MaterialPropertyBlock block;
        bool instanced;

        static readonly List<string> sortingLayers = new List<string> { "Default" };

        public int sortingOrder;
        public string sortingLayerName = "Default";

        /// <summary>The id of the sorting layer named by sortingLayerName; the layers get ids as they are first named.</summary>
        public int sortingLayerID
        {
            get
            {
                if (!sortingLayers.Contains(sortingLayerName)) sortingLayers.Add(sortingLayerName);
                return sortingLayers.IndexOf(sortingLayerName);
            }
            set { sortingLayerName = value >= 0 && value < sortingLayers.Count ? sortingLayers[value] : "Default"; }
        }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        /// <summary>As in the engine, the first access copies the shared materials so that changes stay on this renderer.</summary>
        public Material material
        {
            get { return materials.FirstOrDefault(); }
            set { sharedMaterial = value; instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    m_Materials = m_Materials.Select(m => m != null ? new Material(m) { name = m.name + " (Instance)" } : null).ToArray();
                    instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); instanced = true; }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.values.Clear();
            if (block != null) foreach (var kv in block.values) properties.values[kv.Key] = kv.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block = properties == null ? null : new MaterialPropertyBlock { values = new Dictionary<int, object>(properties.values) };
        }

        /// <summary>The world box this renderer covers; a plain Renderer covers its position, the derived renderers their shapes.</summary>
        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        /// <summary>True while some enabled camera's view holds part of the bounds.</summary>
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                var b = WorldBounds();
                return Object.FindObjectsOfType<Camera>().Any(c => c.enabled && c.Sees(b));
            }
        }
    }
}
