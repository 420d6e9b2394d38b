// Stand-in for the Unity engine's Shader: shaders found by name (the shader files are not here, so
// every name finds one, the same object each time), property ids, and global shader values.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader, known by its name; its properties are addressed by name or id.</summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        internal static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        Shader() { }

        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out var shader) || shader == null) found[name] = shader = new Shader { name = name };
            return shader;
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void SetGlobalFloat(string name, float value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalFloat(int nameID, float value) { globals[nameID] = value; }
        public static void SetGlobalTexture(string name, Texture value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalTexture(int nameID, Texture value) { globals[nameID] = value; }
    }
}
