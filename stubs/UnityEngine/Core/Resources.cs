// Stand-in for the Unity engine's Resources: assets that the start registered (prefabs,
// ScriptableObjects), text assets from the game's Resources folder, and blank placeholders for
// sprites and textures whose art is not here.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The folder that shipped Resources are read from: Resources/ beside the program.</summary>
        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (EngineLoop.resources.TryGetValue(path, out var asset))
            {
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                var file = Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*", SearchOption.AllDirectories)
                    .FirstOrDefault(f => Path.ChangeExtension(Path.GetRelativePath(Folder, f), null).Replace('\\', '/') == path) : null;
                if (file != null) return new TextAsset(File.ReadAllText(file), File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            // Unity returns null for a path it cannot load; here a registered placeholder may be
            // returned instead.
            return Placeholder(path, systemTypeInstance);
        }

        static Func<string, Type, Object> _placeholders;

        /// <summary>Art types (sprites, textures) register how to make a blank placeholder for missing art.</summary>
        internal static void AddPlaceholder(Func<string, Type, Object> make) { _placeholders += make; }

        static Object Placeholder(string path, Type type)
        {
            if (_placeholders == null) return null;
            foreach (Func<string, Type, Object> make in _placeholders.GetInvocationList())
            {
                var o = make(path, type);
                if (o != null) return o;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return EngineLoop.resources.Where(kv => kv.Key == path || kv.Key.StartsWith(path.TrimEnd('/') + "/")).Select(kv => kv.Value).OfType<T>().ToArray();
        }

        /// <summary>
        /// Loading is synchronous and the request is complete at once, unlike Unity, which loads in
        /// the background.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load<T>(path)); }
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(Load(path)); }
        /// <summary>
        /// Empty body: nothing is unloaded, whereas Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; }
        internal ResourceRequest(Object asset) { this.asset = asset; Complete(); }
    }

    public class TextAsset : Object
    {
        readonly string _text;
        readonly byte[] _bytes;

        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) : this(text, System.Text.Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(string text, byte[] bytes) { _text = text; _bytes = bytes; }

        public string text { get { return _text; } }
        public byte[] bytes { get { return _bytes; } }
        public override string ToString() { return _text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Runtime.EmptySerializedCollections(so);
            Runtime.CallMessage(so, "Awake", null);
            Runtime.CallMessage(so, "OnEnable", null);
            return so;
        }
    }
}
