// Stand-in for the Unity engine's Material: a shader and the property values set on it, kept by
// property id and read back as set.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader with the values of its properties.</summary>
    public class Material : Object
    {
        Dictionary<int, object> values = new Dictionary<int, object>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : string.Empty; }

        /// <summary>A copy with the same shader and values, as a renderer makes of its shared material.</summary>
        internal Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            values = new Dictionary<int, object>(source.values);
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetFloat(string name, float value) { values[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { values[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return Get(nameID, 0f); }

        /// <summary>As in the engine, an int is kept as a float property.</summary>
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }

        public void SetColor(string name, Color value) { values[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { values[nameID] = value; }

        public void SetVector(int nameID, Vector4 value) { values[nameID] = value; }
        public Vector4 GetVector(int nameID) { return Get(nameID, default(Vector4)); }

        public void SetTexture(string name, Texture value) { values[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { values[nameID] = value; }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return Get<Texture>(nameID, null); }

        /// <summary>A texture's offset is the z and w of its _ST vector (x and y are its tiling).</summary>
        public Vector2 GetTextureOffset(string name)
        {
            var st = Get(Shader.PropertyToID(name + "_ST"), new Vector4(1f, 1f, 0f, 0f));
            return new Vector2(st.z, st.w);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            int id = Shader.PropertyToID(name + "_ST");
            var st = Get(id, new Vector4(1f, 1f, 0f, 0f));
            values[id] = new Vector4(st.x, st.y, value.x, value.y);
        }

        T Get<T>(int nameID, T fallback)
        {
            if (values.TryGetValue(nameID, out var v) && v is T t) return t;
            if (Shader.globals.TryGetValue(nameID, out v) && v is T g) return g;
            return fallback;
        }
    }
}
